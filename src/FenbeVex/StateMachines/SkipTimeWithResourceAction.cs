/*
 * Decides whether remaining time can be skipped by paying diamonds. It prices the skip from
 * timeLeft through the game config, reads the player's current diamond amount, and writes the
 * result into the isTimeSkip blackboard flag before ending in the same call. Too few diamonds also
 * opens the out-of-energy popup for diamonds. No diamonds are deducted here.
 */
using NodeCanvas.Framework;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UI;
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.Game.CommonUI;
using FenbeVex.IoC;
using Hollywood.Configs;
using Assets.Hollywood.Views;


namespace FenbeVex.StateMachines
{
    public class SkipTimeWithResourceAction: GameAction
    {
        [Inject] readonly UI.PopUpManager popUpManager;
        [Inject] readonly IResourceUtils resUtils;
        [Inject] readonly ViewUtil viewUtil;
        [Inject] readonly Config config;
        [Inject] readonly IGameResourceCollection gameResourcesConfig;

        [BlackboardOnly] public BBParameter<int> timeLeft;
        [BlackboardOnly] public BBParameter<bool> isTimeSkip;

        protected override string info =>
            $"Skip Time With Resource for: {timeLeft} {isTimeSkip}";

        protected override void OnExecute()
        {
            var price = config.Game.GetTimeSkipPrice(timeLeft.value);
            var gameResourceDiamond = gameResourcesConfig.GetGameResource(GameResourceEnum.Diamonds);
            // The diamond amount is cast to int before the comparison.
            var diamonds = (int)resUtils.GetValue(gameResourceDiamond);


            // An equal amount is enough: a price of 10 with 10 diamonds sets isTimeSkip to true.
            if (diamonds < price)
            {
                viewUtil.ShowOutOfEnergyPopup(gameResourceDiamond);
                isTimeSkip.value = false;
                EndAction();
            }
            else
            {
                isTimeSkip.value = true;
                EndAction();
            }
        }

        /// <summary>
        /// Confirmation variant: shows a confirm popup with the given localization keys, sets the
        /// flag true on confirm or false on cancel, and ends the action in either case.
        /// </summary>
        void ShowConfirmPopup()
        {
            var popup = popUpManager.Show<IConfirmPopup>();
            popup.SetData("confirm.popup.skip.romance.timer.title", "confirm.popup.skip.romance.timer.description",
                confirmEvent: () =>
                {
                    isTimeSkip.value = true;
                    EndAction();
                },
                cancelEvent: () =>
                {
                    isTimeSkip.value = false;
                    EndAction();
                });
        }
    }
}
