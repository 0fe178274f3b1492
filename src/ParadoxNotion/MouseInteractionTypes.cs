namespace ParadoxNotion
{
	///A set describing mouse interactions
	public enum MouseInteractionTypes
	{
		/// <summary>
		/// Pointer event to react to: enter, exit or over.
		/// </summary>
		MouseEnter,
		MouseExit,
		MouseOver
	}
}
