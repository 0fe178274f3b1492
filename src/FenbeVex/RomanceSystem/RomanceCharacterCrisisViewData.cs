/*
 * Plain data that a view reads to show crisis progress, point values and the seconds left.
 */
namespace FenbeVex.RomanceSystem
{
	public class RomanceCharacterCrisisViewData
	{
		public string progressText;
		public int previousPoints;
		public int points;
		public int maxPoints;
		public int timeSecLeft;
	}
}
