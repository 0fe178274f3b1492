namespace ParadoxNotion
{
	///Standard Button press types
	public enum PressTypes
	{
		/// <summary>
		/// Down is 0, so an unset value means a press down.
		/// </summary>
		Down,
		Up,
		Pressed		
	}
}
