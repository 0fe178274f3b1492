/*
 * Romance date states; None is first, value 0, and so the default.
 */
namespace FenbeVex.RomanceSystem
{
	public enum RomanceDateState
	{
		None,
		TriggerDate,
		PreDate,
		StartDate,
		Date,
		EndDate,
		Cheated,
		Angry,		
		NoShow,
		Meet,
		MilestoneLevelup,
		Errand,
		CrisisCall,
		BreakupCall
	}
}
