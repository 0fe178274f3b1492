/*
 * Holds a single text string on top of LanveTor.
 */
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;

namespace FenbeVex.Core.UI
{
    public class TextConfig : LanveTor
    {
        public string text;
    }
}
