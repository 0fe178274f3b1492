/*
 * A config library of romance tasks that declares nothing beyond IConfigLibrary.
 */
using FenbeVex.Game.Clothes;

namespace FenbeVex.RomanceSystem
{
    public interface IRomanceTaskLibrary : IConfigLibrary<RomanceTaskConfig>
    {
    }
}
