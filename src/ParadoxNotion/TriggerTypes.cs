/*
 * Trigger callback phase to respond to, in the same enter, exit, stay order as CollisionTypes.
 */
namespace ParadoxNotion
{
	public enum TriggerTypes
	{
		TriggerEnter,
		TriggerExit,
		TriggerStay
	}
}
