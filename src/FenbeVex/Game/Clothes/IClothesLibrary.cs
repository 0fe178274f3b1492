/*
 * A config library of clothes configs, adding no members.
 */
namespace FenbeVex.Game.Clothes
{
    public interface IClothesLibrary : IConfigLibrary<ClothesConfig>
    {
    }
}
