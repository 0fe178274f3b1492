/*
 * A popup that records whether the player chose to start a date. The start button's click sets
 * StartDate to true before the base PopupView click handling runs.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class StartRomanceDatePopup : PopupView, IStartRomanceDatePopup
    {
        [SerializeField] private ExtendedButton startDateButton;

        /// <summary>
        /// Nothing in this class resets it to false, so once set it stays true for this instance.
        /// </summary>
        private bool startDate;

        public bool StartDate => startDate;

        public override void Init()
        {
            base.Init();
            startDateButton.onClick.AddListener(OnClick);
        }

        public override void Uninit()
        {
            startDateButton.onClick.RemoveAllListeners();
            base.Uninit();
        }

        public void SetData()
        {
            
        }

        public override void OnClick()
        {
            startDate = true;
            base.OnClick();
        }
    }
}
