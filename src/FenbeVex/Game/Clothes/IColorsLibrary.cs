/*
 * A config library of color configs, adding no members.
 */
namespace FenbeVex.Game.Clothes
{
    public interface IColorsLibrary : IConfigLibrary<ColorConfig>
    {
    }
}
