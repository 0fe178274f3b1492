/*
 * One entry in the saved-game list. Data fills its texts from a SavedGameData; a null value
 * instead shows the "NewGame" label and hides the time text and level panel. Selected shows or
 * hides the stroke object and reads its state back from it. Init wires the first Button found in
 * the children to raise OnSelected.
 */
using System;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.SaveGames
{
    public class SaveGameWidget : UIView
    {
        public event Action OnSelected;
        public SavedGameData Data { set { SetData(value); } }

        public bool Selected
        {
            get
            {
                // Selection state lives only in the stroke object's active flag; there is no
                // separate field.
                return this.stroke.activeSelf;
            }
            set
            {
                this.stroke.SetActive(value);
            }
        }

        [SerializeField]
        private StandardText deviceName;

        [SerializeField]
        private StandardText saveTimeText;

        [SerializeField]
        private StandardText levelText;

        [SerializeField]
        private StandardText experienceText;

        [SerializeField]
        private GameObject stroke;

        [SerializeField]
        private GameObject levelPanel;

        [Inject]
        ILocalizationManager localization;

        public override void Init()
        {
            base.Init();
            // GetComponentInChildren returns the first Button on this object or its children, so a
            // single Button is expected.
            var button = GetComponentInChildren<Button>();
            button.onClick.AddListener(() => {
                OnSelected.Dispatch();
            });
        }

        void SetData(SavedGameData value)
        {
            var isEmpty = value == null;

            // If the saved game is null then activates the new game's tag.
            saveTimeText.gameObject.SetActive(!isEmpty);
            levelPanel.SetActive(!isEmpty);
            if (isEmpty)
            {
                deviceName.TextKey = "NewGame";
                return;
            }

            deviceName.text = value.deviceName;
            saveTimeText.text = value.time.ToString();
            // The localized format string receives the level as argument {0}.
            levelText.text = string.Format(localization["SaveGameWidget.Level"], value.experienceLevel);
            // For example, experience 40 with maxExperience 100 shows "40 / 100".
            experienceText.text = string.Format("{0} / {1}", value.experience, value.maxExperience);

            // At the level cap, " (MAX)" is appended to the level text and the experience line is
            // hidden.
            if (value.isCapReached)
            {
                levelText.text += " (MAX)";
                experienceText.gameObject.SetActive(false);
            }
        }
    }
}
