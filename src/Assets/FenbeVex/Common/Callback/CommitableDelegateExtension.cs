/*
 * Null-tolerant helpers that commit a callback as succeeded or failed, and do nothing when the
 * callback is null.
 */
namespace Assets.FenbeVex.Common.Callback
{
	public static class CommitableDelegateExtension
	{
		public static void CommitSuccess(this ICommitableDelegate cb)
		{
			if (cb == null)
			{
				return;
			}
			cb.Commit(true);
		}

		public static void CommitFail(this ICommitableDelegate cb)
		{
			if (cb == null)
			{
				return;
			}
			cb.Commit(false);
		}
	}
}
