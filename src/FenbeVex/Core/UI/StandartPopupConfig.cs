/*
 * Holds a title, two text strings and a sprite for a standard popup.
 */
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;

namespace FenbeVex.Core.UI
{
    public class StandartPopupConfig : LanveTor
    {

        public string title;
        public string text1;
        public string text2;
        public Sprite sprite;
    }
}
