/*
 * Shows progress toward the next career milestone: a title, a level number, the career icon, and
 * follower points both as text and on a slider. The slider's range runs from the current level's
 * threshold to the next one. FlyInPoint hands out the slider's transform as a target position.
 */
using FenbeVex.Game.CareerSystem;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;

public class MilestonePanel : MonoBehaviour
{
    [SerializeField] private StandardText NextMilestoneTitle;
    [SerializeField] private StandardText NextMilestoneLevel;
    [SerializeField] private Image MilestoneCareerIcon;

    [SerializeField] private StandardText MilestonePointsNameLabel;
    [SerializeField] private StandardText MilestonePointsValueLabel;
    [SerializeField] private Slider MilestoneProgressSlider;
    public Transform FlyInPoint { get { return MilestoneProgressSlider.transform; } }

    public void UpdateView(CareerViewModel viewModel)
    {
        var currentFollower = viewModel.GetFollowerPoints();
        var fromFollower = viewModel.FollowerPointsForCurrentLevel;
        var nextFollower = viewModel.GetFollowerPointsForNextLevel;
        var followerTitle = viewModel.FollowerNextLevelName;
        // The shown level is the follower level plus two; level 3 shows 5.
        var followerLevel = viewModel.GetFollowerLevel() + 2;
        var icon = viewModel.CareerConfig.CareerJobsViewIcon;
        var nameFollower = viewModel.FollowerResourceName;

        NextMilestoneTitle.text = followerTitle;
        NextMilestoneLevel.text = followerLevel.ToString();
        MilestoneCareerIcon.sprite = icon;
        MilestonePointsNameLabel.text = nameFollower;
        // The label shows absolute points, while the slider is relative. With from 100, next 250
        // and current 180, it reads "180/250" and the handle sits at 80 of 150, about 53%.
        MilestonePointsValueLabel.text = string.Format("{0}/{1}", currentFollower, nextFollower);

        MilestoneProgressSlider.minValue = fromFollower;
        MilestoneProgressSlider.maxValue = nextFollower;
        MilestoneProgressSlider.value = currentFollower;
        // Integer steps, so the slider value snaps to whole points.
        MilestoneProgressSlider.wholeNumbers = true;
    }
}
