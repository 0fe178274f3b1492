/*
 * Errand lengths are numbered from 1, so no member equals 0.
 */
namespace FenbeVex.RomanceSystem
{
	public enum ErrandType
	{
		SHORT = 1,
		LONG = 2
	}
}
