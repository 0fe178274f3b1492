/*
 * Lists the top-level clothes categories. With no explicit values they number from 0 (Tops) to 7
 * (Makeup).
 */
namespace FenbeVex.Game.Clothes
{
    public enum ClothesCategory
    {
        Tops,
        Bottoms,
        Shoes,
        Accessories,
        Body,
        Star,
        Head,
        Makeup
    }
}
