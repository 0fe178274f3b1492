/*
 * Drives the map in outdoor locations. It clicks the HUD map button, waits a second, lets the
 * shared BotDoorCheck pick a door, and waits again. If that door check clicked nothing, the map is
 * closed through its CloseButton child. On the second such miss in a row, the door check is rerun
 * with openEnyDoor set so that it picks any door.
 */
using System.Collections;
using Hollywood.Configs;
using Hollywood.Views.MapViews;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    public class BotMapCheck : BotCheck
    {
        private BotDoorCheck botDoorCheck;
        /// <summary>
        /// Counts consecutive map opens that ended without a door click. A miss takes it to 1; a
        /// second miss takes it to 2, which forces the any-door run and resets it to 0. A
        /// successful door click also resets it.
        /// </summary>
        private int mapClosedCounter;
        private GlobalViewModel viewModel;

        public BotMapCheck()
        {
            botDoorCheck = this.Resolve<BotDoorCheck>();
            viewModel = this.Resolve<GlobalViewModel>();
        }

        private bool CanCheck
        {
            get { return !viewModel.quests.ConversationShown; }
        }

        public override IEnumerator Check()
        {
            result = null;
            // Reads the location through the door check, so both checks see the same location.
            if (botDoorCheck.CurrentLocationConfig.outdoor)
            {
                var hudView = Object.FindObjectOfType<Hollywood.Views.HeaderViews.HudView>();
                if (hudView.IsMapButtonVisible)
                {
                    resultPosition = hudView.transform.position;
                    hudView.OnClick();
                    result = hudView;
                    yield return new WaitForSeconds(1);
                    if (CanCheck)
                    {
                        // Waits until the door check coroutine finishes, so that its result can be
                        // read afterwards.
                        yield return CoroutineExecutor.StartCoroutine(botDoorCheck.Check()).coroutine;
                    }

                    yield return new WaitForSeconds(1);
                    if (CanCheck)
                    {
                        // result was set to the HUD view on opening; it is cleared here so that a
                        // miss reports no click.
                        if (!botDoorCheck.result)
                        {
                            result = null;
                            HideMap();
                            mapClosedCounter++;
                            if (mapClosedCounter > 1)
                            {
                                mapClosedCounter = 0;
                                botDoorCheck.openEnyDoor = true;
                                yield return CoroutineExecutor.StartCoroutine(botDoorCheck.Check()).coroutine;
                            }
                        }
                        else
                        {
                            mapClosedCounter = 0;
                        }
                    }
                }
            }
        }

        private void HideMap()
        {
            var mapView = Object.FindObjectOfType<MapView>();
            if (mapView != null)
            {
                var closeButton = mapView.transform.FindChild("CloseButton");
                if (closeButton != null)
                {
                    closeButton.gameObject.SimulateOnClick();
                }
            }
        }
    }
}
