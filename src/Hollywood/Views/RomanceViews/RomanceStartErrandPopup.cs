/*
 * Popup listing the errands the romance model currently reports as available, one widget per
 * errand, for the character passed to SetData. Init builds the list, so it reflects availability
 * at that moment. Starting an errand uses the character stored by SetData, so SetData must be
 * called before any item is clicked. Both the close button and a started errand hide the popup.
 */
using Hollywood.Views.RomanceViews.RomanceCommon;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceStartErrandPopup : PopupView, IRomanceStartErrandPopup
    {
        [SerializeField]
        private StandardText titleText;
        [SerializeField]
        private StandardText descriptionText;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Transform errandItemsHolder;

        [Inject]
        private IRomanceModel romanceModel;
        [Inject]
        private IWidgetManager widgetManager;
        [Inject]
        private ITimeFormatter timeFormatter;

        /// <summary>
        /// Set only by SetData and read only when an errand starts.
        /// </summary>
        private CharacterConfig character;

        public override void Init()
        {
            base.Init();
            closeButton.onClick.AddListener(() => Hide());
            InitErrands();
        }

        public void SetData(CharacterConfig character)
        {
            this.character = character;
            // The title is built from a fixed English prefix plus the character's translated name.
            titleText.text = "Errands for " + character.characterName.Translate();
        }

        private void InitErrands()
        {
            // The holder is cleared first, so calling this again does not duplicate rows.
            errandItemsHolder.RemoveChildren();

            var avaliableErrands = romanceModel.ErrandModel.GetAvailableErrands();
            foreach (var errand in avaliableErrands)
            {
                var durationString = timeFormatter.formatTime(errand.duration, true);
                var errandItem = widgetManager.Show<RomanceErrandItemWidget>(errandItemsHolder, false);
                errandItem.SetData(errand.title, durationString, errand.reward.sprite, errand.min, errand.max);
                // Each lambda captures its own loop variable, since C# gives foreach a fresh
                // variable per iteration. As a result, each row starts its own errand id.
                errandItem.OnStartErrand += () => HandleOnStartErrand(errand.id);
            }
        }

        private void HandleOnStartErrand(string errandId)
        {
            romanceModel.StartErrand(character.id, errandId);
            Hide();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            closeButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The editor preview only runs UpdateWidgets.
        /// </summary>
        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
        }
    }
}
