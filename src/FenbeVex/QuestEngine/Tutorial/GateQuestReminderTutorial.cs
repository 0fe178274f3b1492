/*
 * Runs a polling coroutine, started in Init and stopped in Uninit, that looks for a
 * relationship-gated or player-image-gated quest and can show a reminder for it. The coroutine
 * ticks every quarter second once the quest sidebar exists. It re-checks once more than fifteen
 * seconds have passed since the last check, or sooner after a popup or a scene mode change. When
 * the matching grind quest or clothes purchase has not happened within 180 seconds, it shows an
 * info bubble and a finger pointer aimed by a tutorial helper state. Event handlers restamp those
 * timers, hide the hints on clicks, popups and purchases, and show the hints on demand for ShowMe
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hollywood.Views.FTUE;
using Hollywood.Views.PlayerImageViews;
using Hollywood.Views.QuestsViews.Sidebar;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using Hollywood.Views.QuestsViews.Sidebar.SidebarSmartSystem;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Configs;
using UnityEngine;
using FenbeVex.QuestEngine.Tutorial.TutorialHelperStates;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using QuestModel = FenbeVex.QuestEngine.Models.QuestModel;
using QuestLock = FenbeVex.QuestEngine.Utilities.QuestLock;
using QuestSidebarUtils = FenbeVex.QuestEngine.Utilities.QuestSidebarUtils;

namespace FenbeVex.QuestEngine.Tutorial
{
    /// <summary>
    /// All injected fields must be filled before Init runs, because Init reads the time provider
    /// and subscribes to the scene, popup, store and event managers.
    /// </summary>
    internal class GateQuestReminderTutorial : ISingleton, Injectable, IManager
    {
        [Inject]
        private IQuestUtilities questUtils;
        [Inject]
        private UserResourceEngine.Utils.IResourceUtils resUtils;
        [Inject]
        private ICharacterCollectionConfig characters;
        [Inject]
        private IEventManager eventManager;
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private GameUIPanelView gameUIPanelView;
        [Inject]
        private IWidgetManager widgetManager;
        [Inject]
        private GlobalViewModel globalViewModel;
        [Inject]
        private IScenesManager scenesManager;
        [Inject]
        private PopUpManager popupManager;
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private LocationSystemUtils locationUtils;
        [Inject]
        private ILocalizationManager localization;
        [Inject]
        private ICharacterCollectionConfig config;
        [Inject]
        private IClothesStoreModel clothStoreModel;
        [Inject]
        private IDecorationStoreModel decoStoreModel;
        [Inject]
        private QuestsManagerTutorial tutorialManager;

        /// <summary>
        /// Window used for both reminders, in timeProvider.Timestamp seconds: a reminder needs 180
        /// seconds without a grind quest event for the character, or without a clothes purchase.
        /// </summary>
        private const int GRINDQUESTTIME = 180;
        private const int CHECK_EVERY_X_SEC = 15;

        /// <summary>
        /// Set by the elapsed-interval check, popups and scene mode changes. Each check pass in
        /// UpdateTutorial clears it again.
        /// </summary>
        private bool bUpdateTutorial = false;
        private CoroutineExecutor.CoroutineItem updateTutorialCoroutine;

        /// <summary>
        /// Init seeds this with its own time, so the clothes reminder cannot appear during the
        /// first 180 seconds after Init.
        /// </summary>
        private int lastTimeClothesPurchasedAt;
        /// <summary>
        /// Per character, the time of the first reminder check or of the latest grind quest event.
        /// Uninit sets it to null.
        /// </summary>
        private Dictionary<CharacterConfig, int> grindQuestChangesByCharacter;
        private SidebarSmartSystemView infoView = null;
        /// <summary>
        /// Starts at 0, so the first check runs as soon as the sidebar exists.
        /// </summary>
        private int lastTimeUpdated = 0;
        private QuestSidebarViewPhoneItem phone = null;
        private GameObject dressupButton = null;
        private GameObject decoButton = null;
        /// <summary>
        /// Set only by the bubble's close button; once set, it also ends the polling coroutine.
        /// </summary>
        private bool bDoNotShowForGrindQuestAgainInThisSession = false;
        private GameObject swipeParent;
        private FingerPointerView swipeArrow;
        private bool bDoNotShowForStatusQuestAgainInThisSession = false;
        private QuestsSidebarView sideBar = null;
        /// <summary>
        /// Cleared at the start of every check pass. It stays non-null only when a Check method
        /// picked a quest in that pass, and that stops the pass from hiding the hints.
        /// </summary>
        private QuestModel gateQuest;

        public void Init()
        {
            lastTimeClothesPurchasedAt = timeProvider.Timestamp;
            grindQuestChangesByCharacter = new Dictionary<CharacterConfig, int>();
            // The coroutine handle is kept so Uninit can stop it.
            updateTutorialCoroutine = CoroutineExecutor.StartCoroutine(UpdateTutorial());
            scenesManager.OnSceneModeChanged += OnSceneModeChangedHandler;
            popupManager.OnShowUIView += OnShowUIView;
            clothStoreModel.OnItemsPurchased += OnClothPurchased;
            eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
            eventManager.AddListener<UIClickEvent>(UIClickEventHandler);
            eventManager.AddListener<ShowMeEvent>(ShowMeEventHandler);
        }

        public void Uninit()
        {
            grindQuestChangesByCharacter = null;
            CoroutineExecutor.StopCoroutine(updateTutorialCoroutine);
            eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
            eventManager.RemoveListener<UIClickEvent>(UIClickEventHandler);
            eventManager.RemoveListener<ShowMeEvent>(ShowMeEventHandler);
            scenesManager.OnSceneModeChanged -= OnSceneModeChangedHandler;
            popupManager.OnShowUIView -= OnShowUIView;
            clothStoreModel.OnItemsPurchased -= OnClothPurchased;
        }

        /// <summary>
        /// Checks four cases in order, and the first case that finds a quest decides the result: a
        /// relationship gate quest (character taken from its goal resource), a relationship-gated
        /// quest (character from its first resource condition), a player-image locked-location
        /// quest, and a player-image gated quest. If a relationship quest is found but no character
        /// matches its resource, the next case is tried.
        /// </summary>
        public bool EnableShowMe()
        {
            QuestModel gateQuest = questUtils.GetGateWithGoalTypeResources(GameResourceType.RelationshipLevel);
            if (gateQuest != null)
            {
                CharacterConfig character = config.GetCharacterByRelationshipResource(gateQuest.config.goalTransaction.FirstOrDefault().resource);
                if (character != null)
                {
                    return RelationshipGateShowMeActive(character);
                }
            }

            QuestModel gatedQuest = questUtils.GetGatedQuest(GameResourceType.RelationshipLevel);
            if (gatedQuest != null)
            {
                // First() needs the gated quest to have at least one condition holding at least
                // one resource condition.
                QuestConditionGameResource cond = gatedQuest.config.conditions.First().resourceConditions.First();

                if (cond != null)
                {
                    CharacterConfig character = config.GetCharacterByRelationshipResource(cond.resource);
                    if (character != null)
                    {
                        return RelationshipGateShowMeActive(character);
                    }
                }
            }

            QuestModel lockedQuest = questUtils.GetQuestWithLockedLocation(GameResourceEnum.PlayerImage);
            if (lockedQuest != null)
            {
                // Player-image ShowMe is offered only when this quest is the single active quest.
                return HasNoOtherQuestActive();
            }

            QuestModel gatedStatusQuest = questUtils.GetGatedQuest(GameResourceEnum.PlayerImage);
            if (gatedStatusQuest != null)
            {
                return HasNoOtherQuestActive();
            }

            return false;
        }

        /// <summary>
        /// Once either break below is hit the loop ends for good, because nothing in this class
        /// starts it again.
        /// </summary>
        IEnumerator UpdateTutorial()
        {
            while (true)
            {
                if (bDoNotShowForGrindQuestAgainInThisSession)
                {
                    break;
                }

                // Reminders stay off whenever the quests tutorial manager is running a state.
                if (tutorialManager != null && tutorialManager.ActiveState != null)
                {
                    break;
                }

                // Suspends until a QuestsSidebarView exists; the predicate scans the scene on
                // every frame while it waits.
                yield return new WaitUntil(() =>
                {
                    return UnityEngine.Object.FindObjectOfType<QuestsSidebarView>() != null;
                });
                sideBar = UnityEngine.Object.FindObjectOfType<QuestsSidebarView>();

                var now = timeProvider.Timestamp;
                if (!bUpdateTutorial)
                {
                    // Example: with lastTimeUpdated at 1000, the check runs on the first tick
                    // where now is 1016 or later.
                    if (lastTimeUpdated + CHECK_EVERY_X_SEC < now)
                    {
                        bUpdateTutorial = true;
                    }
                }
                if (bUpdateTutorial)
                {
                    phone = UnityEngine.Object.FindObjectOfType<QuestSidebarViewPhoneItem>();

                    // First is FenbeVex.Utilities' extension, so either button is null when no object
                    // carries its tag in the current scene.
                    dressupButton = GameObject.FindGameObjectsWithTag("DressupButton").First();
                    decoButton = GameObject.FindGameObjectsWithTag("DecoButton").First();

                    lastTimeUpdated = now;
                    bUpdateTutorial = false;
                    gateQuest = null;

                    // Relationship reminders need no tutorial quest and no story quest counted as
                    // active by HasStoryQuestActive.
                    if (!HasTutorialQuest && !HasStoryQuestActive)
                    {
                        // The phone item must exist and be active, because the grind bubble is
                        // placed beside it.
                        var bShowPhoneQuest = globalViewModel.CanShowPhone
                                            && !globalViewModel.SkipModeEnabled
                                            && !globalViewModel.IsCharacterSelectorShown
                                            && !globalViewModel.IsQuestSidebarDetailsItemShown
                                            && !globalViewModel.IsNavigationHUDViewShown
                                            && phone != null
                                            && phone.isActiveAndEnabled;
                        if (!bDoNotShowForGrindQuestAgainInThisSession)
                        {
                            if (bShowPhoneQuest)
                            {
                                // Both relationship lookups below can match in one pass. The
                                // second then overwrites gateQuest and rewrites the bubble text,
                                // while the pointer shown by the first is kept.
                                QuestModel relationshipGateQuest = questUtils.GetGateWithGoalTypeResources(GameResourceType.RelationshipLevel);
                                if (relationshipGateQuest != null)
                                {
                                    CharacterConfig character = config.GetCharacterByRelationshipResource(relationshipGateQuest.config.goalTransaction.FirstOrDefault().resource);
                                    if (character != null)
                                    {
                                        CheckIfGrindquestsWerePlayed(relationshipGateQuest, character);
                                    }
                                }

                                QuestModel gatedQuest = questUtils.GetGatedQuest(GameResourceType.RelationshipLevel);
                                if (gatedQuest != null)
                                {
                                    QuestConditionGameResource cond = gatedQuest.config.conditions.First().resourceConditions.First();

                                    if (cond != null)
                                    {
                                        CharacterConfig character = config.GetCharacterByRelationshipResource(cond.resource);
                                        if (character != null)
                                        {
                                            CheckIfGrindquestsWerePlayed(gatedQuest, character);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The status reminder is tried only when no relationship quest was picked in
                    // this pass. Unlike the grind case, it does not require the phone.
                    if (gateQuest == null)
                    {
                        bool bShowStatusQuest = globalViewModel.CanShowPhone
                                            && !globalViewModel.SkipModeEnabled
                                            && !globalViewModel.IsCharacterSelectorShown
                                            && !globalViewModel.IsQuestSidebarDetailsItemShown
                                            && !globalViewModel.IsNavigationHUDViewShown;
                        if (!bDoNotShowForStatusQuestAgainInThisSession)
                        {
                            if (bShowStatusQuest)
                            {
                                QuestModel lockedQuest = questUtils.GetQuestWithLockedLocation(GameResourceEnum.PlayerImage);
                                if (lockedQuest != null)
                                {
                                    // Requires this quest to be the only active quest.
                                    if (HasNoOtherQuestActive())
                                    {
                                        CheckIfClothesWerePurchased(lockedQuest);
                                    }
                                }

                                QuestModel gatedStatusQuest = questUtils.GetGatedQuest(GameResourceEnum.PlayerImage);
                                if (gatedStatusQuest != null)
                                {
                                    if (HasNoOtherQuestActive())
                                    {
                                        CheckIfClothesWerePurchased(gatedStatusQuest);
                                    }
                                }
                            }
                        }
                    }

                    // When nothing was picked, any bubble or pointer from an earlier pass is
                    // removed.
                    if (gateQuest == null)
                    {
                        HideInfoView();
                        HideFingerPointer();
                    }
                }

                // Quarter-second tick between iterations; the heavier checks still follow the
                // fifteen-second rule.
                yield return new WaitForSeconds(0.25f);
            }
        }

        /// <summary>
        /// Picks the quest only when the character has no grind quest available, and has no active
        /// quest of its own other than AcquireResources ones. It also needs at least 180 seconds
        /// since that character's first check or latest grind event. So the first call for a
        /// character only starts the clock.
        /// </summary>
        private void CheckIfGrindquestsWerePlayed(QuestModel quest, CharacterConfig characterNeeded)
        {
            if (!questUtils.HasGrindQuestForCharacter(characterNeeded))
            {
                if (HasNoRelatedQuestActive(characterNeeded))
                {
                    if (!HasTouchedGrindQuestSince(GRINDQUESTTIME, characterNeeded))
                    {
                        gateQuest = quest;
                        ShowInfoView(gateQuest, GateType.GRIND);
                        ShowFingerPointer(gateQuest);
                    }
                }
            }
        }

        /// <summary>
        /// Example: with a purchase at 500, the reminder can appear from 680 on. gateQuest is set
        /// before the PlayerImagePins check, so when no pins exist nothing is shown, yet the pass
        /// also skips its hide step.
        /// </summary>
        private void CheckIfClothesWerePurchased(QuestModel quest)
        {
            if (!HasPurchasedClothesSince(GRINDQUESTTIME))
            {
                gateQuest = quest;
                
                if(DecoButtonVisible())
                {
                    ShowInfoView(gateQuest, GateType.STATUS_DECO);
                    ShowFingerPointer(gateQuest);
                }
            }
        }

        /// <summary>
        /// The widget is created once and starts hidden, so its close listener is added only once.
        /// It becomes visible only when the sidebar has at least one child, because the fallback
        /// position reads the last child.
        /// </summary>
        private void ShowInfoView(QuestModel quest, GateType type)
        {
            if (infoView == null)
            {
                infoView = widgetManager.Show<SidebarSmartSystemView>(gameUIPanelView.transform, false, true);
                infoView.Active = false;
                infoView.button.onClick.AddListener(() =>
                {
                    InfoViewCloseButtonHandler();
                });
            }

            if (sideBar && sideBar.sidebarsPanel.childCount > 0)
            {
                infoView.Active = true;

                if (type == GateType.GRIND)
                {
                    var characterName = string.Empty;
                    // The character name comes from the first resource condition, or from the goal
                    // transaction's first resource when there is none. If that name is empty, the
                    // affiliated character's name is used.
                    var firstRelationshipResource = quest.config.conditions.FirstOrDefault()?.resourceConditions.FirstOrDefault();
                    if (firstRelationshipResource == null)
                    {
                        characterName = config.GetCharacterByRelationshipResource(quest.config.goalTransaction.FirstOrDefault().resource).characterName;

                    }
                    else
                    {
                        characterName = config.GetCharacterByRelationshipResource(firstRelationshipResource.resource).characterName;
                    }

                    if (string.IsNullOrEmpty(characterName))
                    {
                        characterName = quest.config.affiliatedCharacter.characterName;
                    }
                    infoView.SetGrindQuestGateText(characterName);
                }
                else if (type == GateType.STATUS || decoStoreModel.IsHomeOffice)
                {
                    infoView.SetStatusGateText();
                }
                else if(type == GateType.STATUS_DECO)
                {
                    infoView.SetStatusGateDecoText();
                }

                PositionInfoView(type);
            }
        }

        /// <summary>
        /// Offsets are added to the target's world position. The last sidebar child is the fallback
        /// target when the matching button or phone is absent or inactive.
        /// </summary>
        private void PositionInfoView(GateType type)
        {
            if (type == GateType.GRIND && phone != null && phone.isActiveAndEnabled)
            {
                infoView.transform.SetPositionAndRotation(phone.transform.position + new Vector3(80, 80), infoView.transform.rotation);
            }
            else if (type == GateType.STATUS && dressupButton != null && dressupButton.activeInHierarchy || decoStoreModel.IsHomeOffice)
            {
                infoView.transform.SetPositionAndRotation(dressupButton.transform.position + new Vector3(-180, 200), infoView.transform.rotation);
            }
            else if (type == GateType.STATUS_DECO && decoButton != null && decoButton.activeInHierarchy)
            {
                infoView.transform.SetPositionAndRotation(decoButton.transform.position + new Vector3(-300, 250), infoView.transform.rotation);
            }
            else
            {
                var quest = sideBar.sidebarsPanel.GetChild(sideBar.sidebarsPanel.childCount - 1);
                infoView.transform.SetPositionAndRotation(quest.transform.position + new Vector3(800, 120), infoView.transform.rotation);
            }
        }

        private void HideInfoView()
        {
            if (infoView != null)
            {
                infoView.Active = false;
            }
        }

        /// <summary>
        /// Only one pointer exists at a time; a second call keeps the existing one. The helper
        /// state is chosen in this order: relationship gate, then status-points lock without pins
        /// (or in a home office), then status-points lock with pins. Any other quest throws.
        /// </summary>
        private void ShowFingerPointer(QuestModel quest)
        {
            if (swipeArrow != null)
            {
                return;
            }

            TutorialStateSensors tutorialStateSensors = new TutorialStateSensors()
            {
                viewModel = globalViewModel,
                quest = quest
            };
            TutorialHelperState tutState;

            // A resource-condition lock takes priority; the general lock condition is used only
            // when there is none.
            QuestLock lockCondition = QuestSidebarUtils.GetResourceConditionLock(quest, resUtils, config, localization, locationModel, locationUtils) ??
                QuestSidebarUtils.GetLockCondition(quest, resUtils, config, localization);

            if (questUtils.IsGateQuestForResource(quest, GameResourceType.RelationshipLevel))
            {
                tutState = new TutorialHelperStateRelationshipQuestClickSidebarItem();
                tutState.Inject();
            }
            else if (lockCondition != null && lockCondition.requirementType == LocationSystemUtils.LocationRequirements.RequirementType.StatusPoints && (!DecoButtonVisible() || decoStoreModel.IsHomeOffice))
            {
                tutState = new TutorialHelperStateStatusTutorial();
                tutState.Inject();
            }
            else if (DecoButtonVisible() && lockCondition != null && lockCondition.requirementType == LocationSystemUtils.LocationRequirements.RequirementType.StatusPoints)
            {
                tutState = new TutorialHelperStateOpenDecoMode();
                tutState.Inject();
            }
            else
            {
                throw new Exception($"quest ({quest.config.name}) is not supported to use showme");
            }

            // Publishes the helper state's target on the shared view model so other views can read
            // it.
            globalViewModel.TutorialTargetObject = tutState.GetTargetObject(tutorialStateSensors);

            var uiCanvas = this.Resolve<UICanvasView>().transform;
            var parent = uiCanvas;
            // HideFingerPointer destroys the parent as well, so the parent is normally recreated
            // on each show.
            if (swipeParent == null)
            {
                swipeParent = new GameObject("SwipeParent");
            }
            swipeParent.transform.SetParent(parent, false);
            swipeParent.transform.localScale = Vector3.one * 0.8f;

            swipeArrow = widgetManager.Show<FingerPointerView>(swipeParent.transform);
            swipeArrow.SetData(tutorialStateSensors, tutState, true, true);
            // Sibling index 1 places the pointer near the bottom of the canvas draw order,
            // directly after the first child.
            swipeParent.transform.SetSiblingIndex(1);
        }

        /// <summary>
        /// Each part is null-checked and reset, so repeated calls do nothing extra.
        /// </summary>
        private void HideFingerPointer()
        {
            if (swipeArrow != null)
            {
                UnityEngine.Object.Destroy(swipeArrow.gameObject);
                swipeArrow = null;
            }

            if (swipeParent != null)
            {
                UnityEngine.Object.Destroy(swipeParent);
                swipeParent = null;
            }
        }

        /// <summary>
        /// The first query for a character records the current time and returns true. Later
        /// queries return true while fewer than timedelay seconds have passed since that recorded
        /// time or since the last grind quest event. Example: recorded at 1000 with a delay of 180,
        /// it returns false from 1180 on.
        /// </summary>
        private bool HasTouchedGrindQuestSince(int timedelay, CharacterConfig character)
        {
            if (grindQuestChangesByCharacter.TryGetValue(character, out int startTime))
            {
                var now = timeProvider.Timestamp;
                return startTime + timedelay > now;
            }
            else
            {
                grindQuestChangesByCharacter.Add(character, timeProvider.Timestamp);
                return true;
            }
        }

        /// <summary>
        /// True while fewer than timedelay seconds have passed since the last purchase, or since
        /// Init if nothing was bought.
        /// </summary>
        private bool HasPurchasedClothesSince(int timedelay)
        {
            var now = timeProvider.Timestamp;
            return lastTimeClothesPurchasedAt + timedelay > now;
        }

        private enum GateType
        {
            GRIND = 1,
            STATUS = 2,
            STATUS_DECO = 3
        }

        bool HasTutorialQuest
        {
            get => questUtils.GetTutorialQuest() != null;
        }

        /// <summary>
        /// A story quest blocks relationship reminders only while it is not Collected and has no
        /// resource condition.
        /// </summary>
        bool HasStoryQuestActive
        {
            get => questUtils.CurrentStoryQuestModel != null
                && questUtils.CurrentStoryQuestModel.State != QuestStateEnum.Collected
                && !HasResourceCondition(questUtils.CurrentStoryQuestModel);
        }

        /// <summary>
        /// AcquireResources-goal quests for the character are ignored, so only other kinds count as
        /// related.
        /// </summary>
        private bool HasNoRelatedQuestActive(CharacterConfig affiliatedCharacter)
        {
            QuestModel quest = questUtils.GetAllActiveQuests().Find(x => x.config.affiliatedCharacter == affiliatedCharacter && x.config.goalType != QuestGoalType.AcquireResources);
            return quest == null;
        }

        /// <summary>
        /// The Count checks run before First(), so a quest without conditions, or whose first
        /// condition has no resource conditions, returns false.
        /// </summary>
        private bool HasResourceCondition(QuestModel questModel)
        {
            return questModel.config.conditions.Count > 0 && questModel.config.conditions.First().resourceConditions.Count > 0;
        }

        /// <summary>
        /// True only for exactly one active quest; zero active quests returns false.
        /// </summary>
        private bool HasNoOtherQuestActive()
        {
            var list = questUtils.GetAllActiveQuests();
            return list.Count == 1;
        }

        /// <summary>
        /// One active quest gives true. With more, any active story quest gives false. Otherwise
        /// the result is true only when grind quests are active and none is available for this
        /// character. Zero active quests, or several with neither story nor grind type, give false.
        /// </summary>
        private bool RelationshipGateShowMeActive(CharacterConfig character)
        {
            int amount = questUtils.GetAllActiveQuests().Count;
            if (amount == 1)
            {
                return true;
            }
            else if (amount > 1)
            {
                var storyQuests = questUtils.GetAllActiveQuests().FindAll(x => x.config.type == QuestTypeEnum.Story);
                if (storyQuests.Count > 0)
                {
                    return false;
                }

                var grindQuests = questUtils.GetAllActiveQuests().FindAll(x => x.config.type == QuestTypeEnum.Grind);
                if (grindQuests.Count > 0)
                {
                    return !questUtils.HasGrindQuestForCharacter(character);
                }
            }

            return false;
        }

        /// <summary>
        /// Checks for PlayerImagePins objects in the scene, not the DecoButton tag; Unity's
        /// FindObjectsOfType returns only active objects here.
        /// </summary>
        private bool DecoButtonVisible()
        {
            var decoration = UnityEngine.Object.FindObjectsOfType<Hollywood.Views.PlayerImageViews.PlayerImagePins>();
            
            return decoration.Length > 0;
        }

        #region Gamestatistics

        /// <summary>
        /// Every quest model event passes through, but only grind quests restamp a character's
        /// timer.
        /// </summary>
        private void QuestModelEventHandler(QuestModelEvent e)
        {
            AddTimeForGrindQuest(e.quest);
        }

        /// <summary>
        /// Any UI click hides the hints; the loop may show them again on a later check.
        /// </summary>
        private void UIClickEventHandler(UIClickEvent e)
        {
            HideInfoView();
            HideFingerPointer();
        }

        /// <summary>
        /// Does not consult the session flags, so ShowMe works even after the bubble was closed.
        /// Stamping lastTimeUpdated delays the loop's next check, which could otherwise hide these
        /// hints, by more than fifteen seconds.
        /// </summary>
        private void ShowMeEventHandler(ShowMeEvent e)
        {
            if (tutorialManager != null && tutorialManager.ActiveState != null)
            {
                return;
            }

            phone = UnityEngine.Object.FindObjectOfType<QuestSidebarViewPhoneItem>();

            dressupButton = GameObject.FindGameObjectsWithTag("DressupButton").First();
            decoButton = GameObject.FindGameObjectsWithTag("DecoButton").First();

            lastTimeUpdated = timeProvider.Timestamp;

            // The pointer is created before the bubble. If a pointer already exists it is kept,
            // even when it was made for another quest.
            ShowFingerPointer(e.quest);

            if (questUtils.IsGateQuestForResource(e.quest, GameResourceType.RelationshipLevel))
            {
                ShowInfoView(e.quest, GateType.GRIND);
            }
            else if(DecoButtonVisible() && !decoStoreModel.IsHomeOffice)
            {
                ShowInfoView(e.quest, GateType.STATUS_DECO);
            }
            else
            {
                ShowInfoView(e.quest, GateType.STATUS);
            }
        }

        /// <summary>
        /// Popups hide the hints and force a check on the next tick.
        /// </summary>
        private void OnShowUIView(IPopUpView obj)
        {
            bUpdateTutorial = true;

            HideInfoView();
            HideFingerPointer();
        }

        /// <summary>
        /// Forces a check on the next tick without hiding the current hints.
        /// </summary>
        private void OnSceneModeChangedHandler(SceneMode obj)
        {
            bUpdateTutorial = true;
        }

        /// <summary>
        /// The purchase restamps the clothes timer, so the status reminder stays off for the next
        /// 180 seconds.
        /// </summary>
        private void OnClothPurchased()
        {
            lastTimeClothesPurchasedAt = timeProvider.Timestamp;

            HideInfoView();
            HideFingerPointer();
        }

        /// <summary>
        /// Both flags are set, and the grind flag ends the loop that also drives the status
        /// reminder.
        /// </summary>
        private void InfoViewCloseButtonHandler()
        {
            HideInfoView();
            HideFingerPointer();
            bDoNotShowForGrindQuestAgainInThisSession = true;
            bDoNotShowForStatusQuestAgainInThisSession = true;
        }

        /// <summary>
        /// Remove-then-add overwrites the stored time. Example: a grind event at 2000 blocks that
        /// character's reminder until 2180. A grind quest without an affiliated character throws.
        /// </summary>
        private void AddTimeForGrindQuest(QuestModel quest)
        {
            if (quest.config.type != QuestTypeEnum.Grind)
            {
                return;
            }

            if (quest.config.affiliatedCharacter == null)
            {
                throw new Exception($"affiliated character is null for quest: {quest.config.name}");
            }
            var character = quest.config.affiliatedCharacter;

            if (grindQuestChangesByCharacter.ContainsKey(character))
            {
                grindQuestChangesByCharacter.Remove(character);
            }
            grindQuestChangesByCharacter.Add(character, timeProvider.Timestamp);
        }

        #endregion
    }
}
