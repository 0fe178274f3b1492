/*
 * Save state for a date in progress: its points, finished pins, a timestamp and the waves of pin
 * configs. Both types can clone themselves. A cloned wave gets a new list that holds the same pin
 * config references.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.RomanceSystem
{
	public class RomanceDatePinsWave : ICloneable<RomanceDatePinsWave>
	{
		public List<RomancePinConfig> pins;

		public RomanceDatePinsWave Clone()
		{
			RomanceDatePinsWave result = new RomanceDatePinsWave();
			// Throws if pins is null, because the List constructor rejects a null collection.
			result.pins = new List<RomancePinConfig>(pins);
			return result;
		}
	}

	/// <summary>
	/// Max format versions:
	/// 1 - Base
	/// </summary>
	public class RomanceDateData : ICloneable<RomanceDateData>
	{
		public int dateTimestamp;
		public int points;
		public int pinsFinished;
		public List<RomanceDatePinsWave> waves;

		public RomanceDateData Clone()
		{
			RomanceDateData result = new RomanceDateData();
			result.points = points;
			result.dateTimestamp = dateTimestamp;
			result.pinsFinished = pinsFinished;
			result.waves = CloneUtils.CloneList(waves);
			return result;
		}
	}
}
