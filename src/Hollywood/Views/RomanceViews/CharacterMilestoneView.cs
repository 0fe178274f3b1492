/*
 * Displays a romance character's milestone state: titles and sprites for the current and next
 * milestones, a point slider, gate and info panels, and a row of heart toggles with one heart per
 * minor milestone. SetData fills everything from one data object and rebuilds the hearts on each
 * call, remembering the last heart it created. AnimateNextLevelHeart later switches that
 * remembered heart on, so it relies on SetData having built at least one heart. The two Show
 * methods play named animator states for major and minor level-ups.
 */
using FenbeVex.Core.UI;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class CharacterMilestoneView : UIView, IProgressView
    {
        [SerializeField] private Image characterImage;
        [SerializeField] private Animator animator;

        [SerializeField] private GameObject gatePanel;
        [SerializeField] private GameObject infoPanel;
        [SerializeField] private GameObject heartsPanel;

        [SerializeField] private StandardText milestoneGateText;
        [SerializeField] private StandardText milestoneInfoText;

        [SerializeField] private StandardText progressText;
        [SerializeField] private Slider slider;

        [SerializeField] private GameObject romanceMilestoneHeartPrefab;

        [SerializeField][Header("Milestone Texts")] private StandardText majorMilestoneText;
        [SerializeField] private Image milestoneImage;

        [SerializeField] private StandardText nextMajorMilestoneText;

        [SerializeField] private StandardText minorMilestoneText;

        [SerializeField] private Image nextMilestoneImage;
        [SerializeField] private StandardText nextMinorMilestoneText;

        /// <summary>
        /// Last heart instantiated by SetData; stays null until a SetData call creates at least one
        /// heart.
        /// </summary>
        private Toggle lastHeartToggle;

        public void SetData(RomanceCharacterMilestoneViewData data)
        {
            majorMilestoneText.text = data.majorMilestoneTitle;
            minorMilestoneText.text = data.milestoneTitle;
            milestoneImage.sprite = data.milestoneSprite;

            // The next-level fields are optional; Unity's object truth check skips any that are
            // unassigned in the prefab.
            if (nextMajorMilestoneText)
            {
                nextMajorMilestoneText.text = data.nextLevelMajorMilestoneTitle;
            }

            if (nextMinorMilestoneText)
            {
                nextMinorMilestoneText.text = data.nextLevelMilestoneTitle;
            }

            if (nextMilestoneImage)
            {
                nextMilestoneImage.sprite = data.nextMilestoneSprite;
            }

            milestoneGateText.text = data.gateDescription;

            // The float cast keeps the ratio fractional, e.g. 45 of 60 points puts the slider at
            // 0.75.
            float progress = data.milestonePoints / (float)data.milestoneMaxPoints;
            SetSliderValue(progress);

            SetProgressText(data.progressText);

            milestoneInfoText.text = data.infoDescription;

            infoPanel.SetActive(data.infoPanelEnabled);
            gatePanel.SetActive(data.gatePanelEnabled);

            // Old hearts are removed first so a repeated SetData replaces the row instead of
            // appending to it.
            heartsPanel.transform.RemoveChildren();
            for (int i = 0; i < data.numberOfMinorMilestones; i++)
            {
                GameObject heart = Instantiate(romanceMilestoneHeartPrefab, heartsPanel.transform);
                var toggle = heart.GetComponent<Toggle>();
                // Hearts for completed milestones start on: with 5 minor milestones and 2
                // completed, indices 0 and 1 are on and 2 to 4 are off.
                toggle.isOn = i < data.numberOfCompletedMinorMilestones;
                lastHeartToggle = toggle;
            }
        }

        public void SetCharacterSprite(Sprite sprite)
        {
            characterImage.sprite = sprite;
        }

        public void SetProgressText(string value)
        {
            progressText.text = value;
        }

        public void SetSliderValue(float value)
        {
            slider.normalizedValue = value;
        }

        public void ShowNextMajorLevelupMilesone()
        {
            animator.Play("MajorMilestone");
        }

        public void ShowNextMinorLevelupMilesone()
        {
            animator.Play("MinorMilestone");
        }

        public void AnimateNextLevelHeart()
        {
            // Turns on the rightmost heart built by the latest SetData, whatever its current
            // state.
            lastHeartToggle.isOn = true;
        }
    }
}
