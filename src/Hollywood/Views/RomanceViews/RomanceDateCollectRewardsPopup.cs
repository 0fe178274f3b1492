/*
 * A popup with one collect button. Init routes the button to OnClick, which defers entirely to
 * PopupView's handling, and Uninit removes the button listeners before the base cleanup.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceDateCollectRewardsPopup : PopupView, IRomanceDateCollectRewardsPopup
    {
        [SerializeField] private ExtendedButton collectButton;

        public override void Init()
        {
            base.Init();
            collectButton.onClick.AddListener(OnClick);
        }

        public override void Uninit()
        {
            collectButton.onClick.RemoveAllListeners();
            base.Uninit();
        }

        public void SetData()
        {
        }

        public override void OnClick()
        {
            base.OnClick();
        }
    }
}
