/*
 * Adds a deadline to the once-only callback. Start polls the seconds-left function in a coroutine
 * and commits the preset timeout result when that value reaches zero. An earlier Commit from
 * elsewhere wins, and the Dispose it triggers stops the polling.
 */
namespace Assets.FenbeVex.Common.Callback
{
	using System;
	using System.Collections;
	using global::FenbeVex.Utilities;

	public class DelegateOnceWithTimeout : DelegateOnce
	{
		private CoroutineExecutor.CoroutineItem coroutineItem;
		private readonly int updateInterval;
		private readonly Func<int> getSecondsLeft;
		private readonly bool timeoutSuccessResult;

		public DelegateOnceWithTimeout(Action<IDelegateResult> callback, Func<int> getSecondsLeft , int updateInterval = 10, bool timeoutSuccessResult = false) : base(callback)
		{
			this.updateInterval = updateInterval;
			this.timeoutSuccessResult = timeoutSuccessResult;
			this.getSecondsLeft = getSecondsLeft;
		}

		public void Start()
		{
			// If the deadline has already passed, the timeout result is committed at once and no
			// coroutine is started.
			if (this.getSecondsLeft()>0)
			{
				this.coroutineItem = CoroutineExecutor.StartCoroutine(this.Wait());
			}
			else
			{
				this.CommitTimeoutResult();
			}
		}

		private IEnumerator Wait()
		{
			while (this.getSecondsLeft() > 0)
			{

				// Waits for the smaller of the remaining time and the interval; for example, with
				// 25 seconds left and an interval of 10, it waits 10, then 10, then 5.
				yield return new UnityEngine.WaitForSeconds(Math.Min(this.getSecondsLeft(), this.updateInterval));
			}

			this.CommitTimeoutResult();
		}

		private void CommitTimeoutResult()
		{
			base.Commit(this.timeoutSuccessResult);
		}

		public override void Dispose()
		{
			// Stops the coroutine whether Commit was called by another caller or by the timeout
			// path.
			if (this.coroutineItem != null)
			{
				CoroutineExecutor.StopCoroutine(this.coroutineItem);
			}
			base.Dispose();
		}
	}
}
