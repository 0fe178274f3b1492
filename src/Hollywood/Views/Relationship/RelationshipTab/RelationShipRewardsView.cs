/*
 * Rebuilds its children as one RewardWidget per reward and stays empty for null data. Rewards
 * whose icon sprite is not one of the two named icons first get their Message replaced by
 * MessageRelationshipView, which changes the passed items themselves.
 */
using UnityEngine;
using FenbeVex.Utilities;
using System.Collections.Generic;
using Hollywood.Views.Rewards;

namespace Hollywood.Views.Relationship.RelationshipTab
{
	public class RelationshipRewardsView : MonoBehaviour
	{
		[SerializeField]
		private RewardWidget widgetTemplate;

		public void SetData(IEnumerable<RewardWidgetData> data)
		{
			this.transform.RemoveChildren();

			if (data == null)
			{
				return;
			}

			foreach (var item in data)
			{
				var widget = Instantiate(this.widgetTemplate, this.transform, false);
				if(item.Icon.name != "CurrencyIcon" && item.Icon.name != "DiamondIcon")
				{
					item.Message = item.MessageRelationshipView;
				}                
				widget.SetData(item);
			}
		}
	}
}
