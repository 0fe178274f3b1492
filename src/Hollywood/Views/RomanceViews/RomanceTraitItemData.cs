/*
 * Display data for one trait row; Progress becomes the row's slider value.
 */
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceTraitItemData
    {
        public string Id;
        public string Title;
        public Sprite Icon;
        public float Progress;
        public bool Hidden;
    }
}
