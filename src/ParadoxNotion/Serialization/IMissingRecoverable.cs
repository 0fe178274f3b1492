/*
 * Holds a missing type name and a recovery state, both as settable strings.
 */
namespace ParadoxNotion.Serialization
{
	public interface IMissingRecoverable
	{
		string missingType{get; set;}
		string recoveryState{get; set;}
	}
}
