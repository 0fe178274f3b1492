/*
 * Handle for a pending timeout: check Finished, or call Stop.
 */
namespace FenbeVex.Utilities
{
	public interface ITimeoutTask
	{
		bool Finished { get; }
		void Stop();
	}
}
