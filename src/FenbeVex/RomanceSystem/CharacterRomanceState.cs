/*
 * Romance states for a character; None is first and so the default.
 */
namespace FenbeVex.RomanceSystem
{
	public enum CharacterRomanceState
	{
		None,
		OnDate,
		BreakupCharacter,
		BreakupPlayer,
	    PatchThingsUp
	}
}
