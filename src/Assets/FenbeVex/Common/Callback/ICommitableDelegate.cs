namespace Assets.FenbeVex.Common.Callback
{
	/// <summary>
	/// A callback that is committed once with a success or failure result.
	/// </summary>
	public interface ICommitableDelegate
	{
		void Commit(bool result);
	}
}
