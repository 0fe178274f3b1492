using FenbeVex.Core.Patterns.Clone;
using FenbeVex.RomanceSystem;

namespace FenbeVex.RomanceSystem
{
	public class RomanceErrandData : ICloneable<RomanceErrandData>
	{
		/// <summary>
		/// Errand identifier.
		/// </summary>
		public string id;

		/// <summary>
		/// Character identifier whose was selected for some errand.
		/// </summary>
		public string characterId;

		/// <summary>
		/// Unix timestamp in seconds that specifies to check when current errand is done.
		/// </summary>
		public int collectableAt;

		public RomanceErrandData Clone()
		{
			RomanceErrandData result = new RomanceErrandData();
			result.id = id;
			result.characterId = characterId;
			result.collectableAt = collectableAt;
			return result;
		}
	}
}
