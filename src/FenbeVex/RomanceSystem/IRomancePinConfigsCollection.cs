/*
 * A configs list of romance pins that declares nothing beyond IConfigsList.
 */
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public interface IRomancePinConfigsCollection : IConfigsList<RomancePinConfig>
    {
    }
}
