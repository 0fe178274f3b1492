/*
 * Answers navigation questions about a location: whether quests, romance dates or career jobs are
 * waiting there, in its house's rooms or in front of its house, and which locations were just
 * unlocked. Quest checks start from the location's accepted, active or finished quests and drop
 * repeatable ones. Romance and job checks compare each date's or job's target location against the
 * given one. The OnMap methods return true only when activity exists and none of it is at the
 * current location or in its house's rooms. The class holds no state.
 */
using FenbeVex.IoC;
using Hollywood.Models;
using System.Linq;
using UnityEngine;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.RomanceSystem;
using FenbeVex.Game.CareerSystem;
using System.Collections.Generic;
using FenbeVex.Utilities;
using FenbeVex.LocationSystem;
using FenbeVex.Game.RomanceSystem.Models;
using Assets.FenbeVex.Game.NavigationSystem;

public class NavigationUtility : Injectable, IUtility
{
    public QuestModel HasActiveQuestAtLocation(IQuestUtilities questUtils, LocationConfig location, ITimeProvider timeProvider, bool checkStreet, bool checkInFrontOfHouse)
    {
        IList<QuestModel> questsRelatedToLocation = location.GetAcceptedOrActiveOnFinishedQuests(questUtils, checkStreet, checkInFrontOfHouse);
        questsRelatedToLocation = questsRelatedToLocation.FindAll(x => x.config.type != QuestTypeEnum.Repeatable);
        // The first quest in list order wins among these: Active, Finished, or Accepted with its
        // wait timer over. Returns null when there is none.
        var questActive = questsRelatedToLocation.Find(x => x.State == QuestStateEnum.Active || (x.State == QuestStateEnum.Accepted && x.IsWaitTimerOver(timeProvider)) || x.State == QuestStateEnum.Finished);
        return questActive;
    }

    public QuestModel GetActiveWaitQuestAtLocation(IQuestUtilities questUtils, LocationConfig location, ITimeProvider timeProvider, bool checkStreet, bool checkInFrontOfHouse)
    {
        IList<QuestModel> questsRelatedToLocation = location.GetAcceptedOrActiveOnFinishedQuests(questUtils, checkStreet, checkInFrontOfHouse);
        questsRelatedToLocation = questsRelatedToLocation.FindAll(x => x.config.type != QuestTypeEnum.Repeatable);
        // Returns the first Accepted quest whose wait timer is still running.
        var questActive = questsRelatedToLocation.Find(x => (x.State == QuestStateEnum.Accepted && !x.IsWaitTimerOver(timeProvider)));
        return questActive;
    }

    public QuestModel HasActiveQuestAtLocationWithRooms(IQuestUtilities questUtils, LocationConfig location, ITimeProvider timeProvider, bool checkStreet, bool checkInFrontOfHouse)
    {
        IList<QuestModel> questsRelatedToLocation = location.GetAcceptedOrActiveOnFinishedQuests(questUtils, checkStreet, checkInFrontOfHouse);
        if (location.house != null)
        {
            // House quests are gathered with both street flags off and added to the location's own
            // list before the repeatable filter runs.
            questsRelatedToLocation.AddRange(location.house.GetAcceptedOrActiveQuests(questUtils, false, false));
        }

        questsRelatedToLocation = questsRelatedToLocation.FindAll(x => x.config.type != QuestTypeEnum.Repeatable);
        var questActive = questsRelatedToLocation.Find(x => x.State == QuestStateEnum.Active || (x.State == QuestStateEnum.Accepted && x.IsWaitTimerOver(timeProvider)) || x.State == QuestStateEnum.Finished);
        var questWait = questsRelatedToLocation.Find(x => x.State == QuestStateEnum.Accepted && !x.IsWaitTimerOver(timeProvider));
        // An actionable quest is preferred; a waiting one is returned only when no quest is
        // actionable.
        return questActive ?? questWait;
    }

    public bool HasActiveRomanceAtLocationWithRooms(IRomanceModel romanceModel, LocationConfig location, bool checkStreet, bool checkInFrontOfHouse)
    {
        IList<INavigatable> activeDates = romanceModel.GetActiveDatesForNavigation();
        foreach (var date in activeDates)
        {
            LocationConfig locationToCheck = date.Location;
            // Reference equality: the date is directly at this location.
            if (locationToCheck == location)
            {
                return true;
            }

            if (checkStreet)
            {
                //street
                if (location.house != null && location.house.rooms.Contains(y => y.id == locationToCheck.id))
                {
                    return true;
                }

                //in front of house
                HouseConfig inFrontOfHouse = date.InFrontOfHouse;
                // With checkInFrontOfHouse set, a date in front of this house counts unless its
                // location is the house's street; with the flag off, every such date counts.
                if (inFrontOfHouse != null && inFrontOfHouse == location.house)
                {
                    if (checkInFrontOfHouse)
                    {
                        if (locationToCheck != inFrontOfHouse.streetRoom.street)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool HasActiveRomanceOnMap(IRomanceModel romanceModel, LocationConfig currentLocation)
    {
        var activeDates = romanceModel.GetActiveDatesForNavigation();
        // With no dates there is nothing to show on the map.
        if (activeDates.Count == 0)
        {
            return false;
        }

        foreach (var date in activeDates)
        {
            LocationConfig locationToCheck = date.Location;
            // A single date at the current location or in a room of its house makes the whole
            // result false, even when other dates are elsewhere.
            if (currentLocation == locationToCheck)
            {
                return false;
            }

            if (currentLocation.house)
            {
                var inCurrentHouse = currentLocation.house.rooms.Find(x => x == locationToCheck);
                if (inCurrentHouse)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public bool HasActiveCareerJobAtLocationWithRooms(ICareerModel careerModel, LocationConfig location, bool checkStreet, bool checkInFrontOfHouse)
    {
        // A null location or a career model that is not ready gives false.
        if (location == null || !careerModel.Ready)
        {
            return false;
        }

        IList<CareerJobModel> activeJobs = careerModel.GetRegularAndFreelanceJobs();
        foreach (var job in activeJobs)
        {
            // A job still in its find-location state points at its own configured location; any
            // other job points at the career's office.
            LocationConfig locationToCheck = job.IsInFindLocationState ? job.Config.Location : careerModel.GetCareerConfig().officeLocation;
            if (locationToCheck == location)
            {
                return true;
            }

            if (checkStreet)
            {
                //street
                if (location.house != null
                    && location.house.rooms.Contains(y => y.id == locationToCheck.id))
                {
                    return true;
                }

                // Only find-location jobs go through the in-front-of-house check.
                if (job.IsInFindLocationState)
                {
                    //in front of house
                    HouseConfig inFrontOfHouse = job.Config.InFrontOfHouse;
                    if (inFrontOfHouse != null && inFrontOfHouse == location.house)
                    {
                        // With checkInFrontOfHouse off, the job counts only when its location is
                        // not the house's street; with the flag on, every such job counts.
                        if (!checkInFrontOfHouse)
                        {
                            if (locationToCheck != inFrontOfHouse.streetRoom.street)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public bool HasActiveCareerJobOnMap(ICareerModel careerModel, LocationConfig currentLocation)
    {
        var activeJobs = careerModel.GetRegularAndFreelanceJobs();
        if (activeJobs.Count == 0)
        {
            return false;
        }

        foreach (var job in activeJobs)
        {
            // Jobs are located as in HasActiveCareerJobAtLocationWithRooms; a job at the current
            // location or in its house's rooms makes the result false.
            LocationConfig locationToCheck = job.IsInFindLocationState ? job.Config.Location : careerModel.GetCareerConfig().officeLocation;
            if (currentLocation == locationToCheck)
            {
                return false;
            }

            if (currentLocation.house)
            {
                var inCurrentHouse = currentLocation.house.rooms.Find(x => x == locationToCheck);
                if (inCurrentHouse)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public LocationConfig[] GetLocationsJustUnlocked(LocationModel locationModel, LocationConfig location)
    {
        List<LocationConfig> locationsJusUnlocked = new List<LocationConfig>();

        // The location itself comes first, then its house's rooms in house order; a missing house
        // or room list adds nothing.
        if (LocationJustUnlocked(locationModel, location))
        {
            locationsJusUnlocked.Add(location);
        }

        if (location.house != null && location.house.rooms != null)
        {
            foreach (var room in location.house.rooms)
            {
                if (LocationJustUnlocked(locationModel, room))
                {
                    locationsJusUnlocked.Add(room);
                }
            }
        }

        return locationsJusUnlocked.ToArray();
    }

    /// <summary>
    /// Just unlocked means still Locked in state and never opened by the player.
    /// </summary>
    public bool LocationJustUnlocked(LocationModel locationModel, LocationConfig location)
    {
        // The state is looked up by config and the opened flag by id; the location must be both in
        // the Locked state and never opened.
        var locationState = locationModel.GetLocationState(location);
        var locationNavigated = locationModel.LocationOpened(location.id);
        if (locationState.state == LocationState.Locked && !locationNavigated)
        {
            return true;
        }

        return false;
    }
}
