/*
 * Combines the grind, story, new-feature, repeatable, tappable and cash quest collections into one
 * serializable model. LoadData must run first: it fills in any missing sub-models, injects and
 * registers five of them, initializes them from the quest config and builds the two lookup arrays.
 * GetQuest, GetQuestVo, AllQuests and AllNonStoryQuests walk those arrays. The lookups search the
 * sub-models in a fixed order and return the first match. CheckForGoalQuests finishes and collects
 * quests whose resource goals are met, and raises OnQuestLockedByResourceUnlocked for level-gated
 * quests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hollywood.Views.QuestsViews.CashQuest;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using Newtonsoft.Json;

namespace FenbeVex.QuestEngine.Models
{

  public class QuestsModel : ICloneable<QuestsModel>, Injectable, IModel, IQuestsModel
  {
    
    /// <summary>
    /// Raised by CheckForGoalQuests when a SetResourceLevel quest no longer needs any resources to
    /// reach Available.
    /// </summary>
    public event Action<QuestModel> OnQuestLockedByResourceUnlocked;
        
    public bool ftueCompleted { get; set; }

    public GrindQuestsModel grindQuestModel { get; set; }
    /// <summary>
    /// The field is private but marked for JSON. The StoryQuestModel property is JsonIgnore'd, so
    /// the story data is written only through this field.
    /// </summary>
    [JsonProperty]
    private StoryQuestsModel storyQuestModel;

    public NewFeatureQuestsModel newFeatureQuestModel { get; set; }
    public RepeatabeQuestsModel repeatableQuestsModel { get; set; }
    public TappableQuestsModel tappableQuestsModel { get; set; }
    public CashQuestModel cashQuestModel { get; set; }

    public int activeGrindQuestsMaxAmount { get; set; }
    
    [JsonIgnore]
    public IStoryQuestsModel StoryQuestModel
    {
      get
      {
        return storyQuestModel;
      }
    }

    /// <summary>
    /// Both arrays stay null until LoadData runs. AllQuests and AllNonStoryQuests iterate them
    /// without a null check, so those members need LoadData first.
    /// </summary>
    private IAbstractQuestsModel[] questModels;
    private IAbstractQuestsModel[] nonStoryQuestModels;

    public List<string> executedEventTriggers { get; set; }

    public QuestsModel()
    {
      executedEventTriggers = new List<string>();
    }

    public void LoadData(IContainer container, IQuestCollectionConfig questsCollection, SeasonConfig[] seasons)
    {
      // The ?? keeps sub-models restored from saved JSON and creates empty ones only where nothing
      // was loaded.
      grindQuestModel = grindQuestModel ?? new GrindQuestsModel();
      storyQuestModel = storyQuestModel ?? new StoryQuestsModel();
      newFeatureQuestModel = newFeatureQuestModel ?? new NewFeatureQuestsModel();
      repeatableQuestsModel = repeatableQuestsModel ?? new RepeatabeQuestsModel();
      tappableQuestsModel = tappableQuestsModel ?? new TappableQuestsModel();
      cashQuestModel = cashQuestModel ?? new CashQuestModel();

      // Injection happens before registration and initialization. Each instance is then registered
      // as a singleton, story under its interface and the others under their concrete types, so
      // the container hands out these exact objects.
      grindQuestModel.Inject(container);
      storyQuestModel.Inject(container);
      newFeatureQuestModel.Inject(container);
      repeatableQuestsModel.Inject(container);
      tappableQuestsModel.Inject(container);

      container.RegisterSingelton<GrindQuestsModel>(grindQuestModel);
      container.RegisterSingelton<IStoryQuestsModel>(storyQuestModel);
      container.RegisterSingelton<NewFeatureQuestsModel>(newFeatureQuestModel);
      container.RegisterSingelton<RepeatabeQuestsModel>(repeatableQuestsModel);
      container.RegisterSingelton<TappableQuestsModel>(tappableQuestsModel);

      // Cash quests are neither injected nor registered: CashPinStorage reads them from here.
      grindQuestModel.InitQuestModels(questsCollection);
      storyQuestModel.InitQuestModels(questsCollection);
      newFeatureQuestModel.InitQuestModels(questsCollection);
      repeatableQuestsModel.InitQuestModels(questsCollection);
      tappableQuestsModel.InitQuestModels(questsCollection);
      
      // The order here sets the lookup order: a grind quest matching a config is found before a
      // story quest with the same config.
      questModels = new IAbstractQuestsModel[]
      {
        grindQuestModel,
        storyQuestModel,
        newFeatureQuestModel,
        repeatableQuestsModel,
        tappableQuestsModel
      };
      
      // Story quests are left out because the active and waiting queries add the current story
      // quest separately through questUtils.
      nonStoryQuestModels = new IAbstractQuestsModel[]
      {
        grindQuestModel,
        newFeatureQuestModel,
        repeatableQuestsModel,
        tappableQuestsModel
      };
    }

    /// <summary>
    /// Rebuilds only questModels from the current fields, for example after a sub-model property
    /// has been reassigned. nonStoryQuestModels keeps the instances from LoadData.
    /// </summary>
    public void UpdateUnifiedQuestList()
    {
      questModels = new IAbstractQuestsModel[]
      {
        grindQuestModel,
        storyQuestModel,
        newFeatureQuestModel,
        repeatableQuestsModel,
        tappableQuestsModel
      };
    }
    
    /// <summary>
    /// Asks each sub-model in array order and returns the first non-null match. It returns null
    /// when nothing matches or when LoadData has not run.
    /// </summary>
    public QuestModel GetQuest(QuestConfig questConfig)
    {
      if (questModels != null)
      {
        foreach (var model in questModels)
        {
          var quest = model.GetQuest(questConfig);
          if (quest != null)
          {
            return quest;
          }
        }
      }

      return null;
    }

    public QuestVO GetQuestVo(int questId)
    {
      if (questModels != null)
      {
        foreach (var model in questModels)
        {
          var quest = model.GetQuestVo(questId);
          if (quest != null)
          {
            return quest;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Returns false, not an error, when no sub-model knows the config.
    /// </summary>
    public bool isQuestCollected(QuestConfig questConfig)
    {
      var quest =  GetQuest(questConfig);
      return quest != null ? quest.State == QuestStateEnum.Collected : false;
    }
    
    /// <summary>
    /// Relies on the declared order of QuestStateEnum: any state declared at or after Available
    /// counts.
    /// </summary>
    public bool isQuestAvailableOrHigher(QuestConfig questConfig)
    {
      var quest =  GetQuest(questConfig);
      return quest != null ? quest.State >= QuestStateEnum.Available : false;
    }

    /// <summary>
    /// This is a lazy iterator, so nothing is filtered until the caller enumerates it. With
    /// includePending true only Active quests pass. With false, quests whose SecondsLeft is 0 also
    /// pass. The current story quest is then appended whatever its state.
    /// </summary>
    public IEnumerable<QuestModel> GetAllActiveQuests(IQuestUtilities questUtils, ITimeProvider timeProvider, bool includePending = false)
    {

      Func<QuestModel, bool> predicateWithPending = x => x.State == QuestStateEnum.Active;
      Func<QuestModel, bool> predicateWithoutPendings = x => x.SecondsLeft(timeProvider) == 0 || x.State == QuestStateEnum.Active;

      IEnumerable<QuestModel> allQuests = AllNonStoryQuests.FindAll(
        includePending ? predicateWithPending : predicateWithoutPendings
      );
      foreach (var quest in allQuests)
      {
        yield return quest;
      }

      var curStoryQuest = questUtils.CurrentStoryQuestModel;
      if (curStoryQuest != null)
        yield return curStoryQuest;
    }
    
    public IEnumerable<QuestModel> GetAllAcceptedQuests()
    {
      var results = AllQuests.FindAll(x => x.State == QuestStateEnum.Accepted);
      return results;
    }

    /// <summary>
    /// A null sceneName drops the scene check. Otherwise a quest must also have its Accepted-state
    /// location in that scene. Unlike GetAllActiveQuests, the current story quest is yielded only
    /// if it passes the same predicate.
    /// </summary>
    public IEnumerable<QuestModel> GetAllAcceptedQuestsWithWaitTimer(
      IQuestUtilities questUtils, 
      ITimeProvider timeProvider, 
      string sceneName = null)
    {
      Func<QuestModel, bool> predicateWithSceneName = x => x.State == QuestStateEnum.Accepted 
        && !x.IsWaitTimerOver(timeProvider) 
        && x.GetQuestStateLocation(QuestStateEnum.Accepted).SceneName == sceneName;
      Func<QuestModel, bool> predicateWithoutSceneName = x => x.State == QuestStateEnum.Accepted 
        && !x.IsWaitTimerOver(timeProvider);
 
      var predicate = sceneName != null ? predicateWithSceneName : predicateWithoutSceneName;

      IEnumerable<QuestModel> allQuests = AllNonStoryQuests.FindAll(predicate);
      
      foreach (var quest in allQuests)
      {
          yield return quest;
      }

      var curStoryQuest = questUtils.CurrentStoryQuestModel;
      if (curStoryQuest != null && 
          predicate.Invoke(curStoryQuest))
      {
          yield return curStoryQuest;
      }
    }

    /// <summary>
    /// Returns the first quest, in lookup order, whose clue config compares equal to the given
    /// resource config.
    /// </summary>
    public QuestModel FindQuestModelByDiscoveryItem(GameResourceConfig config)
    {
      var quest = AllQuests.Find(x => x.config.GetClueConfig() == config);
      return quest;
    }

    /// <summary>
    /// The copy gets cloned sub-models and a new trigger list. It has no lookup arrays or event
    /// subscribers, so its query members need LoadData or UpdateUnifiedQuestList first.
    /// </summary>
    public QuestsModel Clone()
    {
      var result = new QuestsModel();

      result.ftueCompleted = ftueCompleted;
      result.grindQuestModel = grindQuestModel.Clone();
      result.storyQuestModel = storyQuestModel.Clone();
      result.newFeatureQuestModel = newFeatureQuestModel.Clone();
      result.repeatableQuestsModel = repeatableQuestsModel.Clone();
      result.tappableQuestsModel = tappableQuestsModel.Clone();
      result.cashQuestModel = cashQuestModel.Clone();
      result.activeGrindQuestsMaxAmount = activeGrindQuestsMaxAmount;
      result.executedEventTriggers = new List<string>(executedEventTriggers);
      return result;
    }

    /// <summary>
    /// For an AcquireResources quest with every goal resource held and no errors for Finished, a
    /// quest not yet Finished or Collected is finished and collected at once. One already Finished
    /// is reported through the callback, and a Collected one is skipped.
    /// </summary>
    public void CheckForGoalQuests(
      IQuestUtilities questUtils, 
      IGameResourceModel resModel,
      IResourceUtils resUtils,
      Action<QuestModel> callback)
    {
      IList<QuestModel> quests = questUtils.GetAllActiveQuests();
      foreach (QuestModel quest in quests)
      {
        if (quest.config.goalType == QuestGoalType.AcquireResources &&
            resUtils.PlayerHasAllResourceGoals(quest))
        {
          var errors = resUtils.GetQuestStateErrors(
            quest.config, QuestStateEnum.Finished, resModel, this);

          if (errors.Length == 0)
          {
            if (
              quest.State != QuestStateEnum.Finished &&
              quest.State != QuestStateEnum.Collected)
            {
              quest.Finish();
              quest.Collect(null, false, false, true);
            }
            else
            {
              if (quest.State == QuestStateEnum.Finished && callback != null)
                callback.Dispatch(quest);
            }
          }
        }
        else if (quest.config.goalType == QuestGoalType.SetResourceLevel &&
                 quest.config.conditions.Count >= 1)
        {
          // Only the first resource condition of the first condition is checked. The event fires
          // when nothing more is needed for the quest to reach Available.
          var resourceCondition = quest.config.conditions.First().resourceConditions.First();
          if (resourceCondition != null)
          {
            var neededSetups = resUtils.QuestConditionGameResourcesPlayerNeeded(quest, QuestStateEnum.Available);
            if (neededSetups.Length == 0)
            {
              OnQuestLockedByResourceUnlocked.Dispatch(quest);
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Keeps Available quests whose call to action is a phone call and whose config allows starting
    /// that call in curSceneName.
    /// </summary>
    public IEnumerable<QuestModel> AllQuestsWithCallToActionsSetToPhone(IEnumerable<QuestModel> list, string curSceneName)
    {
      IEnumerable<QuestModel> results = list.FindAll(x =>
      {
        var ret = x.State == QuestStateEnum.Available &&
                  x.QuestCallToActionTypeIsPhone();

        return ret && x.config.CanStartQuestPhoneCallInScene(curSceneName);
      });
      return results;
    }

    /// <summary>
    /// Lazily walks nonStoryQuestModels, so a quest appears once for each sub-model that lists it.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<QuestModel> AllNonStoryQuests
    {
      get
      {
        foreach (var questsOfType in nonStoryQuestModels)
        {
          foreach (var quest in questsOfType.Quests)
          {
            yield return quest;
          }
        }
      }
    }

    [JsonIgnore]
    public IEnumerable<QuestModel> AllQuests
    {
      get
      {
        foreach (var questsOfType in questModels)
        {
          foreach (var quest in questsOfType.Quests)
          {
            yield return quest;
          }
        }
      }
    }

    /// <summary>
    /// Builds a fresh array on each call from the story, new-feature, repeatable and grind VOs in
    /// that order. Tappable and cash VOs are not included.
    /// </summary>
    [JsonIgnore]
    public QuestVO[] AllQuestVos
    {
      get
      {
        List<QuestVO> questVos = new List<QuestVO>();
        questVos.AddRange(storyQuestModel.questVos);
        questVos.AddRange(newFeatureQuestModel.questVos);
        questVos.AddRange(repeatableQuestsModel.questVos);
        questVos.AddRange(grindQuestModel.questVos);
        return questVos.ToArray();
      }
    }
  }
}
