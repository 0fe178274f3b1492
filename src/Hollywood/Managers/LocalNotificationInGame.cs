/*
 * Carries one local notification: its delay in seconds, text, action, and optional group key and
 * summary text, which stay null when the constructor omits them.
 */
using UnityEngine;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Localization;

namespace Hollywood.Managers
{
	public class LocalNotificationInGame
	{
		public int secondsFromNow;
		public string text;
		public string action;
		public string groupKey;
		public string groupSummaryText;

		public LocalNotificationInGame(int secondsFromNow, string text, string action, string groupKey = null, string groupSummaryText = null)
		{
			this.secondsFromNow = secondsFromNow;
			this.text = text;
			this.action = action;
			this.groupKey = groupKey;
			this.groupSummaryText = groupSummaryText;
		}
	}
}
