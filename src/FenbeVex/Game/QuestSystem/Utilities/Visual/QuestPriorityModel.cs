namespace FenbeVex.Game.QuestSystem.Utilities.Visual
{
  using System;
  using System.Collections.Generic;
  using DialogEngine.Scripts;
  using FenbeVex.Configs;
  using FenbeVex.CheckpointSystem;
  using FenbeVex.Core.Patterns.Tuples;
  using FenbeVex.QuestEngine.Configs;
  using FenbeVex.QuestEngine.Models;
  using static FenbeVex.QuestEngine.States.QuestDialogPlayingState;
  using FenbeVex.QuestEngine.Utilities;
  using FenbeVex.UserResourceEngine.Utils;
  using FenbeVex.Utilities;

  using UnityEngine;
  using IoC;

  using Object = System.Object;

  public class QuestPriorityModel : Injectable, Models.IQuestPriorityModel
  {

    [Inject]
    private IQuestsModel questsModel;

    [Inject]
    private IQuestUtilities questUtils;

    [Inject]
    private ITimeProvider timeProvider;

    [Inject]
    private ICheckpointModel checkpoints;

    [Inject]
    private IResourceUtils resUtils;

    [Inject]
    private GameConfig gameConfig;

    /// <summary>
    /// Picks one quest and dialog state by fixed priority: finished, scene arrival, auto start,
    /// phone arrival. Returns None with a null quest when nothing matches.
    /// </summary>
    public MZTuple<QuestDialogState, QuestModel> GetQuestToProcess(IEnumerable<QuestModel> quests, string sceneName, bool autoStardEnabled)
    {
      // First looking for quests that are finished.
      var finishedQuest = quests.Find(x => x.State == QuestStateEnum.Finished);

      if (finishedQuest != null)
        return new MZTuple<QuestDialogState, QuestModel>(QuestDialogState.Finished, finishedQuest);

      // Second select quests that are accepted, have a quest event without arrival conversation and player is in correct location.
      var arrivalQuest = quests.Find(
        x =>
        {
          if (x.State != QuestStateEnum.Accepted || !x.config.hasQuestEvent())
            return false;

          // Throws if dialogIndex is outside the conversations array; an empty array gives null,
          // counting as no arrival conversation.
          var conversations = x.config.GetConversations().Length > 0 ? x.config.GetConversations()[x.vo.dialogIndex] : null;
          var hasArrivalConversation = conversations != null && conversations.arrival != null;

          // Only quests without their own arrival conversation qualify here, and only when the
          // current scene matches the scene of the Accepted state.
          return !hasArrivalConversation && sceneName == x.config.GetQuestStateSceneName(QuestStateEnum.Accepted);
        });

      if (arrivalQuest != null)
        return new MZTuple<QuestDialogState, QuestModel>(QuestDialogState.Arrival, arrivalQuest);

      // Third checking if a quest is auto started.
      if (autoStardEnabled)
      {
        // Any Available quest counts here, with no scene check; Accepted quests count only when
        // their config auto-starts the arrival conversation.
        var autoStartQuest = quests.Find(
        x => x.State == QuestStateEnum.Available || (x.State == QuestStateEnum.Accepted && x.config.autoStartArrivalConversation));

        if (autoStartQuest != null)
          return new MZTuple<QuestDialogState, QuestModel>(QuestDialogState.Arrival, autoStartQuest);
      }

      var phoneArrivalQuest = quests.Find(
        x =>
        {
          // Unlike the arrival search, no state check runs before indexing, so quests in any state
          // index the conversations array.
          var conversations = x.config.GetConversations().Length > 0 ? x.config.GetConversations()[x.vo.dialogIndex] : null;
          var hasArrivalConversation = conversations != null && conversations.arrival != null;

          // Phone arrivals ignore the scene, so they are found wherever the player is.
          return x.State == QuestStateEnum.Accepted && hasArrivalConversation &&
            conversations.arrival.type == ConversationTypeEnum.Phone;
        });

      if (phoneArrivalQuest != null)
        return new MZTuple<QuestDialogState, QuestModel>(QuestDialogState.PhoneArrival, phoneArrivalQuest);

      return new MZTuple<QuestDialogState, QuestModel>(QuestDialogState.None, null);
    }

    public IList<QuestModel> GetQuestWithHighestPriority(string curSceneName)
    {
      var questsList = questsModel.GetAllActiveQuests(questUtils, timeProvider, false);
      var questsInCorrectStateAndNotTunedDown = FindQuestsInCorrectStateAndNotTunedDown(questsList);
      var finalActiveQuests = new List<QuestModel>();

      // Priority queues.
      var sceneObjectsQuests = FindQuestsWithSceneObjects(questsInCorrectStateAndNotTunedDown, curSceneName);

      // With several candidates, one finished quest wins, then an unplayed tutorial, then the only
      // quest in a playable state; otherwise every candidate is returned.
      if (sceneObjectsQuests.Count > 1)
      {
        // Search for finished quest first.
        var finishedQuests = sceneObjectsQuests.FindAll(x => x.State == QuestStateEnum.Finished).ToList();
        if (finishedQuests.Count > 0)
        {
          finalActiveQuests.Add(finishedQuests.First());
        }
        else
        {
          // If still didn't found then return any of these.
          var objectsWithCorrectState = sceneObjectsQuests.FindAll(x =>
            x.State == QuestStateEnum.Available || x.State == QuestStateEnum.Active ||
            x.State == QuestStateEnum.Accepted || x.config.type == QuestTypeEnum.Repeatable);

          var tutorialNotPlayedFound = objectsWithCorrectState.Find(x => x.config.isTutorial && x.vo.timesQuestCompleted == 0);
          if (tutorialNotPlayedFound == null)
          {
            // Matches in objectsWithCorrectState are counted, but the fallback adds all of
            // sceneObjectsQuests, so a quest may appear once per matching scene object.
            if (objectsWithCorrectState.Count() == 1)
            {
              finalActiveQuests.Add(objectsWithCorrectState.First());
            }
            else
            {
              foreach (var quest in sceneObjectsQuests)
              {
                finalActiveQuests.Add(quest);
              }
            }
          }
          else
          {
            finalActiveQuests.Add(tutorialNotPlayedFound);
          }
        }
      }
      else
      {
        if (sceneObjectsQuests.Count() == 1)
          finalActiveQuests.Add(sceneObjectsQuests.First());
      }

      // Lowest priority.
      {
        // This narrows sceneObjectsQuests after finalActiveQuests is built and changes nothing
        // that is returned.
        var autoAcceptQuests = sceneObjectsQuests.FindAll(x => x.config.autoAcceptQuest == true).ToList();
        if (autoAcceptQuests.Count > 0)
        {
          sceneObjectsQuests = autoAcceptQuests;
        }
        else
        {
          var autoAvailableQuests = sceneObjectsQuests.FindAll(x => x.config.autoAvailableQuest == true).ToList();
          if (autoAvailableQuests.Count > 0)
          {
            sceneObjectsQuests = autoAvailableQuests;
          }
        }
      }

      return finalActiveQuests;
    }

    private IEnumerable<QuestModel> FindQuestsInCorrectStateAndNotTunedDown(IEnumerable<QuestModel> quests)
    {
      foreach (var quest in quests)
      {
        var result = false;
        // Accepted quests pass only once their wait timer is over; Repeatable quests pass in any
        // state.
        var properState =
          quest.State == QuestStateEnum.Available ||
          (quest.State == QuestStateEnum.Accepted && quest.IsWaitTimerOver(timeProvider)) ||
          quest.State == QuestStateEnum.Active ||
          quest.State == QuestStateEnum.Finished;

        result = properState || quest.config.type == QuestTypeEnum.Repeatable;

        if (result)
          yield return quest;
      }
    }

    /// <summary>
    /// A quest is added once for every matching scene object, so the result can hold duplicates.
    /// </summary>
    private IList<QuestModel> FindQuestsWithSceneObjects(IEnumerable<QuestModel> quests, string curSceneName)
    {
      var objectsWithCorrectState = new List<QuestModel>();

      // Search on all quests.
      foreach (var quest in quests)
      {
        // Look on all quest scene objects.
        foreach (var questSceneObject in quest.config.GetQuestSceneObjects())
        {
          var correctScene = false;

          if (questSceneObject.location != null)
          {
            // The location comes from the quest's current state, not from the scene object's own
            // state.
            var locationConfig = quest.GetQuestStateLocation(quest.State);

            if (locationConfig != null)
            {
              correctScene = locationConfig.SceneName == curSceneName;
            }
          }

          // Quest Scene object are in correct state or quest scene object state is previous step, and 
          // quest is on next step, and quest object in correct scene.
          // quest scene object is in correct state or, (active and characters are in market etc)
          // OR (Low priority find repeatable and Accepted state mismatch)
          var correctState = questSceneObject.state == quest.State;

          // if Quest is Finished, and QuestSceneObject is Accepted, meaning it is transiting to Available, then consider
          // it to be in correct state. So that tutorial quests can be processed & started.
          if (quest.State == QuestStateEnum.Finished && questSceneObject.state == QuestStateEnum.Accepted)
          {
            // & there is no acceptDialog in Scene, then it is in correct scene & state
            if (!correctScene && quest.GetEndEventConversation(checkpoints, resUtils, gameConfig) == null)
            {
              // With no end event conversation to play, a finished quest is treated as in scene
              // wherever the player is.
              correctScene = true;
            }

            correctState = true;
          }

          if (quest.State == QuestStateEnum.Active && questSceneObject.state == QuestStateEnum.Accepted)
          {
            // An Active quest still matches objects placed for Accepted while its characters stay
            // in the new scene.
            if (quest.CharactersPresentInSceneAfterTransition(questSceneObject.questCharacters, curSceneName))
            {
              correctScene = true;
              correctState = true;
            }
          }

          // Repeatable quest accepted when no dialog is shown, has characters before dialog sequence
          var correctStateToHighligh =
            (quest.State == QuestStateEnum.Active || quest.config.type == QuestTypeEnum.Repeatable)
            && questSceneObject.state == QuestStateEnum.Accepted;

          // The highlight rule still needs a correct scene, so scene objects without a location
          // are never added.
          if (correctScene)
          {
            if (correctState || correctStateToHighligh)
            {
              objectsWithCorrectState.Add(quest);
            }
          }
        }
      }

      return objectsWithCorrectState;
    }
  }
}
