/*
 * Builds crisis display data for a character: current, previous and maximum crisis points from the
 * model and config, and the seconds left until the crisis timestamp.
 */
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
	public class RomanceCharacterCrisisViewDataHelper
	{
		[Inject]
		private IRomanceModel romanceModel;

		[Inject]
		private ITimeProvider timeProvider;

		public RomanceCharacterCrisisViewDataHelper()
		{
		}
		
		public RomanceCharacterCrisisViewData Get(string characterId)
		{
			var data = romanceModel.GetCharacterData(characterId);
			
			// The value is not clamped. With the crisis timestamp at 1000 and now at 400 it gives
			// 600, and it becomes negative once the timestamp has passed.
			var crisisTimestamp = data.crisisTimestamp - timeProvider.Timestamp;
			var progressText = string.Format("{0} / {1}", data.crisisPoints, romanceModel.Config.crisisPoints);
			
			var viewData = new RomanceCharacterCrisisViewData
			{
				timeSecLeft = crisisTimestamp,
				progressText = progressText,
				points = data.crisisPoints,
				previousPoints = data.previousCrisisPoints,
				maxPoints = romanceModel.Config.crisisPoints
			};
			return viewData;
		}
	}
}
