/*
 * Defines character sizes from largest to smallest. Implicit numbering makes XXXXLarge 0, Medium 5
 * and XXXXSmall 10, so a higher number means a smaller size.
 */
using FenbeVex.LocationSystem;
using UnityEngine;

namespace FenbeVex.QuestEngine.Configs
{
    /// <summary>
    /// Size enum
    /// </summary>
    public enum CharacterSizeEnum
    {
        XXXXLarge,
        XXXLarge,
        XXLarge,
        XLarge,
        Large,
        Medium,
        Small,
        XSmall,
        XXSmall,
        XXXSmall,
        XXXXSmall
    }
}
