/*
 * Unity asset holding the display title and icon of one romance trait.
 */
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTraitConfig : ScriptableObject
    {
        public string Title;
        public Sprite Icon;
    }
}
