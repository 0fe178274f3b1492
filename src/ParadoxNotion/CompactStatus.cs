/*
 * Two-value status whose Failure 0 and Success 1 match the first two values of Status.
 */
namespace ParadoxNotion
{
	public enum CompactStatus
	{
		Failure,
		Success
	}
}
