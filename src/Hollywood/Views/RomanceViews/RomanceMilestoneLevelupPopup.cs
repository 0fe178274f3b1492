/*
 * Level-up popup that shows a character milestone, the character model and rewards. SetData
 * replaces any earlier milestone view. The ShowNext calls only forward to the view it created, so
 * SetData must come first. SetCharacter moves a given character view into the frame and plays
 * AnimationName on every character view found there, including inactive ones. Hide starts the
 * reward animation before the base popup hides.
 */
using System.Collections.Generic;
using Hollywood.Views.Rewards;
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using FenbeVex.RomanceSystem;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceMilestoneLevelupPopup : PopupView, IRomanceMilestoneLevelupPopup
    {
        [Header("Rewards")]
        [SerializeField] RewardsWidget rewardsWidget;
        [SerializeField] Transform rewardsWidgetPanel;

        [Header("Character")]
        [SerializeField] StandardText characterName;
        [SerializeField] Transform characterFrame;

        [Header("Extra Info")]
        [SerializeField] Transform extraInfoPanelPlaceHolder;
        [SerializeField] ExtraInfoPanelView extraInfo;

        [Header("Milestones")]
        [SerializeField] Transform milestonePanel;
        [SerializeField] CharacterMilestoneView milestoneViewPrefab;

        /// <summary>
        /// Set only by SetData; both ShowNext methods call through it.
        /// </summary>
        CharacterMilestoneView milestoneView;

        /// <summary>
        /// Animator state played on each character in the frame; subclasses can override it.
        /// </summary>
        public virtual string AnimationName
        {
            get { return "LevelUp"; }
        }

        public void SetData(RomanceCharacterMilestoneViewData data)
        {
            // Clearing first keeps a single milestone view when SetData is called again.
            milestonePanel.RemoveChildren();
            milestoneView = Instantiate(milestoneViewPrefab, milestonePanel);
            milestoneView.SetData(data);
        }

        public void ShowNextMajorLevelupMilesone()
        {
            milestoneView.ShowNextMajorLevelupMilesone();
        }

        public void ShowNextMinorLevelupMilesone()
        {
            milestoneView.ShowNextMinorLevelupMilesone();
        }

        public void AddReward(int value, GameResourceConfig resource, Sprite sprite)
        {
            rewardsWidget.AddReward(value, resource, sprite, string.Empty, false);
        }

        public void AddReward(string standardValue, Sprite sprite, string message)
        {
            rewardsWidget.AddReward(standardValue, sprite, message);
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            // The widget is injected and then reset, so it starts empty before any AddReward call.
            rewardsWidget.InjectMono();
            rewardsWidget.Reset();
        }

        public override void EditorUpdateWidgets()
        {
            // Runs UpdateWidgets first so the widget is reset, then adds preview rewards of 5 and
            // 10 with no resource config.
            UpdateWidgets();
            base.EditorUpdateWidgets();

            rewardsWidget.AddReward(5, null);
            rewardsWidget.AddReward(10, null);
        }

        public void SetCharacter(CharacterView character)
        {
            characterFrame.RemoveChildren();

            // Passing false keeps the character's local position, rotation and scale relative to
            // the new parent instead of its world placement.
            character.transform.SetParent(characterFrame, false);
            character.SetUILayer(4);
            PlayAnimation();
        }

        private void PlayAnimation()
        {
            IList<CharacterView> currentChildViews = GetCharacterViews();
            int count = currentChildViews.Count;
            for (int i = 0; i < currentChildViews.Count; i++)
            {
                CharacterView characterView = currentChildViews[i];
                characterView.PlayAnimation(AnimationName);
            }
        }

        public override void Hide()
        {
            // The reward animation is started before base.Hide runs.
            rewardsWidget.AnimateResourceReward();
            base.Hide();
        }

        private IList<CharacterView> GetCharacterViews()
        {
            List<CharacterView> views = new List<CharacterView>();
            // Only characterFrame is searched; the true flag below also collects inactive
            // character views.
            List<Transform> viewPanels = new List<Transform>();

            viewPanels.Add(characterFrame);

            foreach (Transform viewPanel in viewPanels)
            {
                CharacterView[] characterViews = viewPanel.GetComponentsInChildren<CharacterView>(true);

                if (characterViews == null)
                {
                    continue;
                }

                views.AddRange(characterViews);
            }

            return views;
        }
    }
}
