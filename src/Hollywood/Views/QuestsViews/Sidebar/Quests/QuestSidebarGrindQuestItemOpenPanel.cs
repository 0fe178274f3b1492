/*
 * On devices other than iPad, pushes the panel down so it fits within a 1080-unit height. Height
 * plus 180 plus |y| is compared with 1080, and y is shifted by any overflow: height 600 and y -400
 * give 1180, an overflow of 100, so y becomes -300. Start repeats the check that OnEnable runs.
 */
using FenbeVex.Controller;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UI;
using UnityEngine;
using FenbeVex.Utilities;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	public class QuestSidebarGrindQuestItemOpenPanel : UIView
	{
		[SerializeField]
		private RectTransform rectTransform;

		public void Start()
		{
			OnEnable();
		}

		public void OnEnable()
		{
			var deviceUtils = new AspectRatioUtils();
			if(!deviceUtils.IsIPad)
			{
				float viewBoundsHeight = rectTransform.rect.height + 180;
				var pos = rectTransform.transform.position;
				var panel = Mathf.Abs(pos.y) + viewBoundsHeight;
				var screenHeight = 1080;
				var freeSpace = screenHeight - panel;
				if(freeSpace < 0)
					rectTransform.transform.position = new Vector3(pos.x, pos.y - freeSpace, pos.z);
			}
		}
	}
}
