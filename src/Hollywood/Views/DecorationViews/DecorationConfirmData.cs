/*
 * Plain data read by DecorationConfirmView.SetData: zero reward amounts turn their panels off, and
 * a nonzero soft cost takes precedence over hard cost.
 */
using UnityEngine;

namespace Hollywood.Views.DecorationViews
{
    public class DecorationConfirmData
    {
        public Sprite itemIcon;
        public Sprite resourceIcon;
        public int reward1Amount;
        public int reward2Amount;
        public string reward1TextFormat;
        public string reward2TextFormat;
        public Sprite reward1Sprite;
        public Sprite reward2Sprite;
        public int hardCurrencyCost;
        public int softCurrencyCost;
        public bool isGearItem;
        public Sprite careerIcon;
    }
}
