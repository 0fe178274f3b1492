/*
 * Extension queries that link locations and houses to quests in progress. For each active quest
 * from IQuestUtilities, the quest's scene objects are tested against a location. A quest counts
 * when one of its objects is in a matching state and sits at the location, on its street, or in
 * front of a house that contains it. HasActiveQuest is a narrower check that looks only at the
 * object's own location.
 */
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;

namespace FenbeVex.LocationSystem
{
    public static class LocationExtension
    {
        /// <summary>
        /// Collects matching quests room by room with no de-duplication, so a quest that matches
        /// two rooms appears twice. A null house or a null room array yields an empty list.
        /// </summary>
        public static IList<QuestModel> GetAcceptedOrActiveQuests(this HouseConfig house, IQuestUtilities questUtils,
            bool checkStreets = true, bool checkInFrontOfHouse = true)
        {
            List<QuestModel> result = new List<QuestModel>();
            if (house != null && house.rooms != null)
            {
                for (int i = 0; i < house.rooms.Length; i++)
                {
                    var room = house.rooms[i];
                    result.AddRange(room.GetAcceptedOrActiveOnFinishedQuests(questUtils, checkStreets, checkInFrontOfHouse));
                }
            }
            return result;
        }
        
        /// <summary>
        /// A null questUtils yields an empty list. The break stops after the first matching scene
        /// object, so each quest is added at most once per location.
        /// </summary>
        public static IList<QuestModel> GetAcceptedOrActiveOnFinishedQuests(this LocationConfig location, IQuestUtilities questUtils, bool checkStreets, bool checkInFrontOfHouse)
        {
            var allActiveQuests = questUtils == null ?
                new List<QuestModel>() :
                questUtils.GetAllActiveQuests();
            
            List<QuestModel> result = new List<QuestModel>();
            foreach (var quest in allActiveQuests)
            {
                List<QuestSceneObjects> questSceneObjects = quest.config.GetQuestSceneObjects();
                foreach (var sceneThingForQuest in questSceneObjects)
                {
                    if (SceneObjectValidForCurrentLocationAndQuestState(sceneThingForQuest, quest, location, checkStreets, checkInFrontOfHouse))
                    {
                        result.Add(quest);
                        break;
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// While a quest is Active or Finished, its location for that state comes from
        /// GetQuestStateLocation instead of the scene object's own location.
        /// </summary>
        private static bool SceneObjectValidForCurrentLocationAndQuestState(QuestSceneObjects x, QuestModel quest, LocationConfig currentLocation, bool checkStreets, bool checkInFrontOfHouse)
        {
            LocationConfig xLocation = x.location;
            QuestStateEnum questState = quest.State;
            QuestStateEnum questObjectState = x.state;
            
            if(questState == QuestStateEnum.Active || questState == QuestStateEnum.Finished)
            {
                xLocation = quest.GetQuestStateLocation(questState);
            }
            
            // An object tagged Accepted stays relevant after the quest moves on. For example, an
            // Accepted object matches a quest that is Active or Finished, but an Active object
            // does not match a Finished quest.
            bool acceptedAsActiveOrFinishedEvaluatesTrue = 
                questObjectState == QuestStateEnum.Accepted
                && (questState == QuestStateEnum.Finished || questState == QuestStateEnum.Active);

            if (questObjectState == questState || acceptedAsActiveOrFinishedEvaluatesTrue)
            {
                if (xLocation == currentLocation)
                {
                    return true;
                }

                if (checkStreets && xLocation.street == currentLocation)
                {
                    return true;
                }

                // Matches when the current scene is one of the rooms of the house this object
                // stands in front of, compared by scene name.
                if (checkInFrontOfHouse 
                    && x.inFrontOfHouse != null 
                    && x.inFrontOfHouse.rooms.Contains(y => y.SceneName == currentLocation.SceneName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike the query above, this uses the scene object's own location and only the
        /// Accepted-object, Active-quest pairing. It reports the first such quest through
        /// activeQuest.
        /// </summary>
        public static bool HasActiveQuest(this LocationConfig location, IQuestUtilities questUtils, out QuestModel activeQuest)
        {
            activeQuest = null;
            IList<QuestModel> quests = questUtils.GetAllActiveQuests();
            foreach (var quest in quests)
            {
                var sceneThingForQuest = quest.config.GetQuestSceneObjects().Find(x => x.location == location
                    && (x.state == QuestStateEnum.Accepted && quest.State == QuestStateEnum.Active ));
                if (sceneThingForQuest != null)
                {
                    activeQuest = quest;
                    return true;
                }
            }
            return false;
        }
    }
}
