/*
 * Chooses and clicks a location change button in priority order. The order is the single usable
 * door of an indoor location, then story quest doors, then mystery quest doors, then any door with
 * a quest, then doors leading outdoors, and last any usable door. Each tier picks at random
 * through ChooseRandomDoor and stops once result is set. Nothing is clicked while a conversation
 * is shown. The openEnyDoor flag, set by the map check, forces the last tier even outdoors and is
 * cleared whenever that tier is reached.
 */
using System.Collections;
using System.Collections.Generic;
using Hollywood.Views.MapViews;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    public class BotDoorCheck : BotCheck
    {
        /// <summary>
        /// Counts picks of locked doors; a locked door is clicked only while this is 0 (see
        /// ChooseRandomDoor).
        /// </summary>
        private int lockedDoorCounter;
        private GlobalViewModel viewModel;

        public BotDoorCheck()
        {
            locationModel = this.Resolve<LocationModel>();
            viewModel = this.Resolve<GlobalViewModel>();
        }

        public LocationModel locationModel { get; private set; }

        /// <summary>
        /// This is looked up again on each access from the current location id, so it follows
        /// location changes between checks.
        /// </summary>
        public LocationConfig CurrentLocationConfig
        {
            get { return this.Resolve<LocationConfigCollection>().GetLocationConfig(locationModel.CurrentLocationId); }
        }
        public bool openEnyDoor { private get; set; }

        private bool CanCheck
        {
            get { return !viewModel.quests.ConversationShown; }
        }

        /// <summary>
        /// Sets result only when the picked door is clicked. Locked picks cycle the counter. At 0,
        /// a locked door is clicked and the counter goes to 1. Picks at 1, 2 and 3 are skipped, and
        /// the pick at 3 raises it to 4, which resets it to 0. So one locked pick in four is
        /// clicked. resultPosition is updated even when nothing is clicked.
        /// </summary>
        private void ChooseRandomDoor(int numberOfDoors, List<AbstractChangeLocationButtonView> doorViews)
        {
            if (CanCheck)
            {
                var index = UnityEngine.Random.Range(0, numberOfDoors);
                var doorView = doorViews[index];
                resultPosition = doorView.transform.position;
                if (!doorView.Locked || lockedDoorCounter == 0)
                {
                    doorView.OnClick();
                    Log(doorView.name);
                    result = doorView;
                }

                if (doorView.Locked)
                {
                    lockedDoorCounter++;
                    if (lockedDoorCounter > 3)
                    {
                        lockedDoorCounter = 0;
                    }
                }
            }
        }

        public override IEnumerator Check()
        {
            result = null;
            var doorViews = Object.FindObjectsOfType<AbstractChangeLocationButtonView>();
            // indoor houses
            var indoorHouses = doorViews.FindAll(x => !x.ignore && x.IsVisible && x.isActiveAndEnabled).ToList();
            // In an indoor location with exactly one usable door, that door is clicked directly,
            // ahead of every quest tier.
            if (!CurrentLocationConfig.outdoor && indoorHouses.Count == 1)
            {
                var indoorHouse = indoorHouses[0];
                if (indoorHouse.isActiveAndEnabled && CanCheck)
                {
                    resultPosition = indoorHouse.transform.position;
                    indoorHouse.OnClick();
                    Log(indoorHouse.name);
                    result = indoorHouse;
                    yield break;
                }
            }

            var doorsWithQuests = indoorHouses.FindAll(x => x.HasQuest).ToList();
            // story
            var storyDoors = doorsWithQuests.FindAll(x => x.MyQyest != null && x.MyQyest.config.type == QuestTypeEnum.Story).ToList();
            var counterStory = storyDoors.Count;
            if (counterStory > 0)
            {
                ChooseRandomDoor(counterStory, storyDoors);
                if (result)
                {
                    yield break;
                }
            }

            // mystery
            var mysteryDoors = doorsWithQuests.FindAll(x => x.MyQyest != null && x.MyQyest.config.mysteryQuest).ToList();
            var counterMystery = mysteryDoors.Count;
            if (counterMystery > 0)
            {
                ChooseRandomDoor(counterMystery, mysteryDoors);
                if (result)
                {
                    yield break;
                }
            }

            // other 
            var counterOther = doorsWithQuests.Count;
            if (counterOther > 0)
            {
                ChooseRandomDoor(counterOther, doorsWithQuests);
                if (result)
                {
                    yield break;
                }
            }

            // outdoors houses
            if (!CurrentLocationConfig.outdoor)
            {
                // Unlike the other tiers, this list starts from all found doors, not only the
                // visible, enabled ones.
                var outdoorsDoors = doorViews.FindAll(x => x.Location.outdoor).ToList();
                var counterOutdoors = outdoorsDoors.Count;
                if (counterOutdoors > 0)
                {
                    ChooseRandomDoor(counterOutdoors, outdoorsDoors);
                    if (result)
                    {
                        yield break;
                    }
                }
            }

            // open any door
            if (openEnyDoor || !CurrentLocationConfig.outdoor)
            {
                openEnyDoor = false;
                var counter = indoorHouses.Count;
                if (counter > 0)
                {
                    ChooseRandomDoor(counter, indoorHouses);
                    yield break;
                }
            }
        }
    }
}
