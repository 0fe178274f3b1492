/*
 * Which collision callback phase to respond to: enter, exit or stay.
 */
namespace ParadoxNotion
{
	public enum CollisionTypes
	{
		CollisionEnter,
		CollisionExit,
		CollisionStay
	}
}
