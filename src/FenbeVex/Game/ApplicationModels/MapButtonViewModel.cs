/*
 * Decides which notification icon the map button shows and which quest it belongs to. Active
 * quests are narrowed to those away from the player's current rooms and house. The first
 * non-resource quest accepted at another location then yields AvailableQuest or LockedByTimer.
 * Otherwise the result is a null quest paired with None.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.ApplicationModels
{
    public class MapButtonViewModel
    {
        public MZTuple<QuestModel, MapButtonNotificationIcon> GetMapButtonNotificationState(IQuestUtilities questUtils, IList<QuestModel> questsInRooms, LocationModel locationsModel, LocationConfigCollection locationConfig, ITimeProvider timeProvider)
        {
            var active = questUtils.GetAllActiveQuests();// filter out quests that are active in a house/room that the player is currently at
            var dificultActive = active.FindAll(x => !questsInRooms.Contains(x)
                                                     && (x.State == QuestStateEnum.Available
                                                         || x.State == QuestStateEnum.Accepted
                                                         || x.State == QuestStateEnum.Active
                                                         || x.State == QuestStateEnum.Finished));

            var locationConf = locationConfig.GetLocationConfig(locationsModel.CurrentLocationId);
            // roomsInHouse stays null when the current location config has no house, and then the
            // room filter below is skipped.
            var roomsInHouse = locationConf.house != null ? locationConf.house.rooms : null;
            if (roomsInHouse != null)
            {
                // Each quest is matched by the location for its current state, not by its accepted
                // location.
                dificultActive = dificultActive.FindAll(x => !roomsInHouse.Contains(x.GetQuestStateLocation(x.State)));  // if player is in house, filter out questst that are in that house's rooms
            }

            if (dificultActive != null && dificultActive.Count > 0)
            {
                var accepted = dificultActive.FindAll(x => x.config.goalType != QuestGoalType.AcquireResources);// Filter out acquire resource quests since they can be completed anywhere
                foreach (var q in accepted)
                {
                    var acceptedSceneObjects = q.GetQuestStateLocation(QuestStateEnum.Accepted);

                    // A quest accepted at the current location, or with no accepted location, is
                    // skipped and the loop moves on.
                    if (acceptedSceneObjects != null && locationConf != acceptedSceneObjects)
                    {
                        // The timer icon is possible only when the non-resource list holds exactly
                        // one quest. With two quests, the first one found elsewhere returns
                        // AvailableQuest even if its wait timer is still running.
                        var waiting = accepted.Count == 1 && !q.IsWaitTimerOver(timeProvider);
                        return new MZTuple<QuestModel, MapButtonNotificationIcon>(q, waiting ? MapButtonNotificationIcon.LockedByTimer : MapButtonNotificationIcon.AvailableQuest);
                    }
                }
            }

            // Reached when nothing survives the filters, or when every remaining quest lacks an
            // accepted location or was accepted here.
            return new MZTuple<QuestModel, MapButtonNotificationIcon>(null, MapButtonNotificationIcon.None);
        }

        /// <summary>
        /// None is returned here only together with a null quest.
        /// </summary>
        public enum MapButtonNotificationIcon
        {
            None,
            AvailableQuest,
            LockedByTimer
        }
    }
}
