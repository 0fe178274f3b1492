/*
 * Wraps a callback so that it fires at most once. The first Commit records the result, marks the
 * wrapper complete, passes the wrapper itself to the callback, and then drops the reference.
 */
namespace Assets.FenbeVex.Common.Callback
{
	using System;

	public class DelegateOnce:IDisposable, IDelegateResult, ICommitableDelegate
	{
		private Action<IDelegateResult> callback;

		public DelegateOnce(Action<IDelegateResult> callback)
		{
			this.callback = callback;
		}

		public bool Success { get; private set; }
		public bool Complete { get; private set; }

		public void Commit(bool result)
		{
			// Later commits are ignored, so the first result wins.
			if (this.Complete)
			{
				return;
			}

			this.Success = result;
			this.Complete = true;

			if (this.callback == null)
			{
				return;
			}
			this.callback(this);
			this.Dispose();
		}

		public virtual void Dispose()
		{
			this.callback = null;
		}
	}
}
