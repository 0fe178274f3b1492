namespace ParadoxNotion
{
	///<summary>Alignment in a 2x2 layout</summary>
	public enum Alignment2x2
	{
		/// <summary>
		/// Default is 0, so an unset field reads as Default.
		/// </summary>
		Default = 0,
		Left = 1,
		Right = 2,
		Top = 3,
		Bottom = 4
	}
}
