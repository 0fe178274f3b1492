/*
 * Turns the bonus fractions of a QuestBonusRewardModel into display strings. Each fraction is
 * scaled by 100, rounded by Convert.ToInt32 and prefixed with a plus sign, so 0.25 becomes "+25%".
 */
using System;

namespace FenbeVex.Core.SocialSystem
{
	public class QuestBonusRewardViewModel
	{
		private readonly QuestBonusRewardModel model;

		public QuestBonusRewardViewModel(QuestBonusRewardModel model)
		{
			this.model = model;
		}

		public string GetPlayerBonus()
		{
			return Format(Percentage(model.GetPlayerBonus()));
		}

		public string GetFriendBonus()
		{
			return Format(Percentage(model.GetFriendBonus()));
		}

		private static int Percentage(float value)
		{
			return Convert.ToInt32(value * 100);
		}

		private static string Format(int value)
		{
			return "+" + value + "%";
		}
	}
}
