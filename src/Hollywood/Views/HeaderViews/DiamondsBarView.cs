/*
 * Header bar for diamonds. Init sets the base bar's resource to diamonds, a click marks diamonds
 * in the store first, and the tooltip shows the translated name, help text and sprite from the
 * config.
 */
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine;
using FenbeVex.Store;
using UnityEngine;
using FenbeVex.UserResourceEngine.Utils;

namespace Hollywood.Views.HeaderViews
{
	public class DiamondsBarView : SimpleBarView
	{
		[Inject]
		IResourceUtils 				resUtils;

		[Inject]
		private IStoreProvider 		storeProvider;

		public override void Init()
		{
			base.Init();
			resEnum = GameResourceEnum.Diamonds;
		}

		public override void OnClick()
		{
			storeProvider.StoreCurrentResource = GameResourceEnum.Diamonds;
			base.OnClick();
		}

		protected override void HandleTooltipTriggerClicked()
		{
			var config = resUtils.GetGameResourceConfig(GameResourceEnum.Diamonds);
			string title = config.resourceName.Translate();
			// With no arguments, Format only turns doubled braces into single ones. A placeholder
			// such as {0} in the translation would throw a FormatException.
			string text = string.Format("hud.tooltip.diamonds.text".Translate());

			ShowTooltipView(null, text, title, config.sprite);
		}
	}
}
