/*
 * A milestone panel for a career at its top level. It shows only the career icon, the follower
 * resource name and the raw point total, with no next target or slider. FlyInPoint is the icon's
 * transform.
 */
using FenbeVex.Game.CareerSystem;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;

public class MilestonePanelMaxLevel : MonoBehaviour
{
    [SerializeField] private Image MilestoneCareerIcon;
    [SerializeField] private StandardText MilestonePointsNameLabel;
    [SerializeField] private StandardText MilestonePointsValueLabel;
    public Transform FlyInPoint { get { return MilestoneCareerIcon.transform; } }

    public void UpdateView(CareerViewModel viewModel)
    {
        var icon = viewModel.CareerConfig.CareerJobsViewIcon;
        var nameFollower = viewModel.FollowerResourceName;
        var currentFollower = viewModel.GetFollowerPoints();

        MilestoneCareerIcon.sprite = icon;
        MilestonePointsNameLabel.text = nameFollower;
        // Only the current total is shown, e.g. "1200", with no target after it.
        MilestonePointsValueLabel.text = string.Format("{0}", currentFollower);
    }
}
