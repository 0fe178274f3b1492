namespace ParadoxNotion
{
	///One way or another..
	public enum PlayDirections
	{
		/// <summary>
		/// Forward is 0, so an unset value plays forward.
		/// </summary>
		Forward,
		Backward,
		Toggle
	}
}
