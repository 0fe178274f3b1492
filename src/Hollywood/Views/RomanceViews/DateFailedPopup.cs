/*
 * Same popup as the date-complete one; the only difference is that the character plays "Sad"
 * instead of "LevelUp".
 */
using Hollywood.Views.Rewards;
using FenbeVex.Game.Characters;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class DateFailedPopup : DateCompletePopup, IDateFailedPopup
    {
        public override string AnimationName
        {
            get { return "Sad"; }
        }
    }
}
