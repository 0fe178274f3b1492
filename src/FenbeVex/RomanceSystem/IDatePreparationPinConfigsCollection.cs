/*
 * A config library of pin groups for date preparation that adds no members.
 */
using FenbeVex.Game.Clothes;

namespace FenbeVex.RomanceSystem
{
    public interface IDatePreparationPinConfigsCollection : IConfigLibrary<PinGroupConfig>
    {
    }
}
