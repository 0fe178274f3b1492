/*
 * Plain data for a milestone view: titles, descriptions and point totals for the current level and
 * the next one, gate state, counts of minor milestones, sprites and the level's rewards. Nothing
 * here computes a value. Whatever builds it fills the fields, and the view only reads them.
 */
using System.Collections.Generic;
using Hollywood.Views.Rewards;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
	public class RomanceCharacterMilestoneViewData
	{
		public string majorMilestoneTitle;
		public string milestoneTitle;
		public string majorMilestoneDescription;
		public string milestoneDescription;
		public int milestonePoints;
		public int milestoneMaxPoints;

		public string nextLevelMajorMilestoneTitle;
		public string nextLevelMilestoneTitle;
		public string nextLevelMajorMilestoneDescription;
		public string nextLevelMilestoneDescription;
		public int nextLevelMilestonePoints;
		public int nextLevelMilestoneMaxPoints;

		public bool isOnMilestoneGate;
		public string gateDescription;
		public float gatePercentage;
		public int previousMilestonePoints;
		public int numberOfMinorMilestones;
		public int numberOfCompletedMinorMilestones;
		public Sprite milestoneSprite;
		public Sprite nextMilestoneSprite;

		public string progressText;
		public string infoDescription;

		public bool gatePanelEnabled;
		public bool infoPanelEnabled;

		public IList<RewardWidgetData> levelRewards;
	}
}
