/*
 * Popup shown after a date: the character with an animation, a row of hearts, rewards, an optional
 * gate panel, and a replay button whose visibility and price come from SetReplayCost. Init wires
 * the OK button to animate rewards and then run the base click, and the replay button to raise
 * OnReplay; Uninit removes both. SetData only appends hearts; clearing them and the rewards
 * happens in UpdateWidgets, so that should run before refilling. SetCharacter moves the given
 * character into the frame and plays AnimationName on it, which subclasses override to change the
 * reaction.
 */
using Hollywood.Views.Rewards;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class DateCompletePopup : PopupView, IDateCompletePopup
    {
        [SerializeField] private RewardsWidget rewardsWidget;
        [SerializeField] private Transform characterFrame;

        [SerializeField] private StandardText characterNameText;
        [SerializeField] private StandardText messageText;

        [SerializeField] private Transform levelPanel;
        [SerializeField] private RomanceLevelHearthItemView romanceHearthViewPrefab;

        [SerializeField] private Slider slider;

        [SerializeField] private ExtendedButton replayButton;
        [SerializeField] private StandardText replayButtonCostLabel;

        [SerializeField] private RomnaceGateIndicatorView gateIndicatorViewPrefab;

        [SerializeField] private GameObject gatePanel;
        [SerializeField] private StandardText gateTitleText;
        [SerializeField] private StandardText gateDescriptionText;

        /// <summary>
        /// Animation state played on the character after SetCharacter; DateFailedPopup overrides
        /// it.
        /// </summary>
        public virtual string AnimationName
        {
            get
            {
                return "LevelUp";
            }
        }

        public event Action OnReplay;

        public override void Init()
        {
            base.Init();

            // The gate panel starts hidden; only SetGateData shows it.
            gatePanel.SetActive(false);

            rewardsWidget.InjectMono();

            // Clearing before adding means each button runs exactly one handler even if Init is
            // called again.
            okButton.onClick.RemoveAllListeners();
            okButton.onClick.AddListener(CollectRewardHandler);

            replayButton.onClick.RemoveAllListeners();
            replayButton.onClick.AddListener(ReplayButtonClickHandler);
        }

        private void CollectRewardHandler()
        {
            // The reward animation starts before the base click handling runs.
            rewardsWidget.AnimateResourceReward();
            base.OnClick();
        }

        public override void Uninit()
        {
            okButton.onClick.RemoveAllListeners();
            replayButton.onClick.RemoveAllListeners();

            base.Uninit();
        }

        public void SetData(string characterName, float[] distributedProgress, float dateProgress)
        {
            characterNameText.text = characterName;

            // One heart per entry in order, each given its own value; an array of 3 values yields
            // 3 hearts.
            foreach (var progress in distributedProgress)
            {
                var heart = Instantiate(romanceHearthViewPrefab, levelPanel);
                heart.SetData(progress);
            }

            // The slider is optional here and is skipped when unassigned.
            if (slider != null)
                slider.value = dateProgress;
        }

        public void SetMessage(string value)
        {
            messageText.TextKey = value;
        }

        public void SetGatePercentage(float gatePercentage)
        {
            // The indicator is parented to the slider and receives it together with the percentage
            // so it can place itself along it.
            var indicator = Instantiate(gateIndicatorViewPrefab, slider.transform);
            indicator.SetGateData(slider, gatePercentage);
        }

        public void SetGateData(RomanceCharacterMilestoneViewData data)
        {
            gatePanel.SetActive(true);
            gateDescriptionText.text = data.gateDescription;
        }

        public void AddReward(int value, GameResourceConfig resource, Sprite sprite)
        {
            rewardsWidget.AddReward(value, resource, sprite);
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            rewardsWidget.InjectMono();
            // Resets rewards and removes all hearts so the next SetData and AddReward calls start
            // from an empty popup.
            rewardsWidget.Reset();

            levelPanel.RemoveChildren();
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();

            base.EditorUpdateWidgets();

            // Editor preview data: two rewards with no resource config and seven hearts with
            // values 0/7 through 6/7, i.e. 0 up to about 0.857.
            rewardsWidget.AddReward(5, null);
            rewardsWidget.AddReward(10, null);

            for (var i = 0; i < 7; ++i)
            {
                var heart = Instantiate(romanceHearthViewPrefab, levelPanel);
                heart.SetData(i / 7f);
            }
        }

        public void SetCharacter(CharacterView character)
        {
            // Removing the frame's children first leaves only the new character; SetParent with
            // false keeps its local transform rather than its world position.
            characterFrame.RemoveChildren();

            character.transform.SetParent(characterFrame, false);
            CharacterUtility.SetUILayer(character, 8);

            PlayAnimation();
        }

        public void SetReplayCost(int value)
        {
            // A zero or negative cost hides the replay button and leaves the label unchanged.
            replayButton.gameObject.SetActive(value > 0);

            if (value > 0)
            {
                replayButtonCostLabel.text = value.ToString();
            }
        }

        #region Handlers

        private void ReplayButtonClickHandler()
        {
            OnReplay.Dispatch();
        }

        #endregion

        #region Animation

        private void PlayAnimation()
        {
            var characterViews = GetCharacterViews();
            for (var i = 0; i < characterViews.Count; i++)
            {
                var characterView = characterViews[i];
                characterView.PlayAnimation(AnimationName);
            }
        }

        /// <summary>
        /// Gathers every CharacterView under the character frame, including inactive ones because
        /// of the true argument; the list holds only the frame, so this is one pass.
        /// </summary>
        private IList<CharacterView> GetCharacterViews()
        {
            var characterViews = new List<CharacterView>();
            var transforms = new List<Transform>();
            transforms.Add(characterFrame);
            foreach (Transform t in transforms)
            {
                var allChildren = t.GetComponentsInChildren<CharacterView>(true);
                if (allChildren == null)
                {
                    continue;
                }

                characterViews.AddRange(allChildren);
            }

            return characterViews;
        }

        #endregion
    }
}
