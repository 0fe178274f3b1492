/*
 * A config library of romance characters that declares nothing beyond IConfigLibrary.
 */
using FenbeVex.Game.Clothes;

namespace FenbeVex.RomanceSystem
{
    public interface IRomanceCharactersLibrary : IConfigLibrary<RomanceCharacter>
    {
    }
}
