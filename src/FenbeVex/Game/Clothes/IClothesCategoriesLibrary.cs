/*
 * A config library of clothes category configs, adding no members.
 */
namespace FenbeVex.Game.Clothes
{
    public interface IClothesCategoriesLibrary : IConfigLibrary<ClothesCategoryConfig>
    {
    }
}
