/*
 * Header bar for cash. Init sets the base bar's resource to cash, a click marks cash as the
 * store's current resource, and the tooltip shows the translated cash name, help text and sprite.
 */
using FenbeVex.Enums;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UserResourceEngine;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Utils;

namespace Hollywood.Views.HeaderViews
{
	public class CashBarView : SimpleBarView
	{
		[Inject]
		IResourceUtils 				resUtils;

		[Inject]
		private IStoreProvider 		storeProvider;

		public override void Init()
		{
			base.Init();
			resEnum = GameResourceEnum.Cash;
		}


		public override void OnClick()
		{
			// This is set before base.OnClick, so whatever the base click opens already sees cash
			// selected.
			storeProvider.StoreCurrentResource = GameResourceEnum.Cash;
			base.OnClick();
		}

		protected override void HandleTooltipTriggerClicked()
		{
			var config = resUtils.GetGameResourceConfig(GameResourceEnum.Cash);
			string title = config.resourceName.Translate();
			string text = string.Format("hud.tooltip.cash.text".Translate());

			ShowTooltipView(null, text, title, config.sprite);
		}
	}
}
