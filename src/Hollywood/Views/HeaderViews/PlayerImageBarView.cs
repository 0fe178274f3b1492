/*
 * A header bar for the PlayerImage resource. It reuses the value display of SimpleBarView and only
 * fixes the resource and fills the tooltip.
 */
using Hollywood.Views.LocationSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Core.UI;
using UnityEngine;
using FenbeVex.Localization;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex;
using FenbeVex.Enums;
using FenbeVex.GameResourceSystem;

namespace Hollywood.Views.HeaderViews
{
    public class PlayerImageBarView : SimpleBarView
    {
        [Inject]
        private IResourceUtils resUtils;

        public override void Init()
        {
            base.Init();

            // Set after base.Init and before InitValues reads it.
            resEnum = GameResourceEnum.PlayerImage;
        }

        protected override void HandleTooltipTriggerClicked()
        {
            var config = resUtils.GetGameResourceConfig(GameResourceEnum.PlayerImage);
            var resourceName = config.resourceName.Translate();
            // string.Format with no arguments returns the translated text unchanged; the tooltip
            // is shown with no header.
            var msg = string.Format("hud.tooltip.playerimage.text".Translate());
            ShowTooltipView(null, msg, resourceName, config.sprite, null);
        }
    }
}
