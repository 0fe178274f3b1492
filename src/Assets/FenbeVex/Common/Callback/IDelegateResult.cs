namespace Assets.FenbeVex.Common.Callback
{
	/// <summary>
	/// The result a committed delegate hands to its callback.
	/// </summary>
	public interface IDelegateResult
	{
		bool Success { get; }
	}
}
