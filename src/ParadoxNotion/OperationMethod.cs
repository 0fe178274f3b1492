namespace ParadoxNotion
{
	///Operation method for math operations
	public enum OperationMethod
	{
		/// <summary>
		/// Set is 0, so an unset value assigns rather than adds.
		/// </summary>
		Set,
		Add,
		Subtract,
		Multiply,
		Divide
	}
}
