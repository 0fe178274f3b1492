namespace ParadoxNotion
{
	///Mouse click event type
	public enum MouseClickEvent
	{
		/// <summary>
		/// Whether a click acts on press or on release.
		/// </summary>
		MouseDown,
		MouseUp
	}
}
