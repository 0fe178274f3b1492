/*
 * Defines a bit-flag enum of wearable slots so that several slots can be stored in one value.
 */
using System;

namespace FenbeVex.Game.Clothes
{
    /// <summary>
    /// Each member is a distinct power of two, so slots combine with the | operator. For example,
    /// Top | Shoes is 2 | 8 = 10, and None (0) means no slot.
    /// </summary>
    [Flags]
    public enum ClothesSlot
    {
        None = 0,
        HairOrHat = 1 << 0,
        Top = 1 << 1,
        Bottom = 1 << 2,
        Shoes = 1 << 3,
        Bracelet = 1 << 4,
        Earrings = 1 << 5,
        Glasses = 1 << 6,
        Ring = 1 << 7,
        Necklace = 1 << 8,
        Purse = 1 << 9,
        Scarfs = 1 << 10,
        Nose = 1 << 11,
        Face = 1 << 12,
        Eyebrows = 1 << 13,
        Eyelashes = 1 << 14,
        Lips = 1 << 15,
        Cheeks = 1 << 16,
        EyesShape = 1 << 17
    }
}
