/*
 * Errand config asset with a type, a duration, a reward resource, min and max values, breakup
 * points and a title. The asset's name serves as its id.
 */
using FenbeVex.Configs;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.RomanceSystem
{
	public class RomanceErrandConfig : LanveTor
	{
		public ErrandType type;
		public int duration;
		public GameResourceConfig reward;
		public int min;
		public int max;
		public int breakupPoints;
		public string title;

		public string id => name;
	}
}
