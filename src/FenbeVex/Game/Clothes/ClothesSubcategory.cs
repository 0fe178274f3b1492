/*
 * Lists clothes subcategories, numbered implicitly from 0. Undefined comes first, so a
 * default-initialised value is Undefined.
 */
namespace FenbeVex.Game.Clothes
{
    public enum ClothesSubcategory
    {
        Undefined,
        Hair,
        Eyes,
        Mouth,
        Face,
        Noses,
        Eyebrows,
        Lips,
        Makeup,
        Tops,
        Dresses,
        Scarfs,
        Pants,
        Skirts,
        Shoes,
        Bracelets,
        Necklaces,
        Jewelry,
        Glasses,
        Outfits
    }
}
