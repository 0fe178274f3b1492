/*
 * Drives relationship feedback on screen: progress slide-ins when a character gains points,
 * slide-ins for romantic appointments ready to collect, level-up or level-down popups with
 * rewards, and a popup on character state changes. Init subscribes to model, quest, popup and
 * event-manager events and stores two sequence players; Uninit removes the same subscriptions and
 * relies on those stored players. Slide-ins run one at a time through a queue, and several events
 * call PlayNext to advance it. Level changes are held in two fields until TryToShowLevelUpPopup
 * consumes them, and its popups grant rewards through a command once hidden.
 */
using System;
using System.Collections.Generic;
using Assets.Hollywood.Views;
using Hollywood.Configs;
using Hollywood.Models;
using Hollywood.Views.Relationship;
using Hollywood.Views.Relationship.RelationshipTab;
using Hollywood.Views.Rewards;
using Hollywood.Views.RomanceViews;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.CheckpointSystem;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.Patterns;
using FenbeVex.ResourcesEngine;
using FenbeVex.SequencePlayer;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RelationshipSystem
{
    public class RelationshipsManager : ISingleton, Injectable, IManager, IRelationshipsManager
    {
        [Inject]
        private ICharacterCollectionConfig Characters;

        [Inject]
        private IRelationshipHelper relationshipHelper;

        [Inject]
        private RomanticAppointmentsViewModel romanceViewModel;

        [Inject]
        private RomanticAppointmentConfigCollection romanticConfig;

        [Inject]
        private GlobalViewModel globalViewModel;

        [Inject]
        private ViewUtil viewUtil;

        [Inject]
        private PopUpManager popUpManager;

        [Inject]
        private RelationshipViewModel relationshipViewModel;

        [Inject]
        private ICommandExecutor commandExecutor;

        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private ILocalizationManager localization;

        [Inject]
        private IEventManager eventManager;

        [Inject]
        private UserDataModel userDataModel;

        [Inject]
        private IGameResourceModel gameResourceModel;

        [Inject]
        private ICheckpointModel checkpointModel;

        [Inject]
        private IResourceManager resourceManager;

        [Inject]
        private IGameResourceCollection gameResourcesConfig;

        [Inject]
        private Config config;

        private FenbeVex.SequencePlayer.SequencePlayer relationshipPlayer;
        private FenbeVex.SequencePlayer.SequencePlayer romancePlayer;
        private RelationshipCharacterViewData currentRelationshipCharacter;
        /// <summary>
        /// Waiting slide-ins, each a player paired with its animation queue; PlayNext takes them
        /// first-in first-out.
        /// </summary>
        private Queue<KeyValuePair<FenbeVex.SequencePlayer.SequencePlayer, System.Collections.IEnumerable>> slideInQueue =
            new Queue<KeyValuePair<FenbeVex.SequencePlayer.SequencePlayer, System.Collections.IEnumerable>>();

        /// <summary>
        /// Last character seen by HandleRelationshipPoints; click handling reads it, so it refers
        /// to the most recent point gain.
        /// </summary>
        private CharacterConfig character;
        /// <summary>
        /// Pending level change: a null id means nothing is pending. A positive amount counts as a
        /// level up for romance popups, anything else as a level down.
        /// </summary>
        private string relationshipLeveledUpCharacterId;
        private int relationshipLeveledUpAmount;
        /// <summary>
        /// The player running the current slide-in, or null when idle; set in PlayNext and cleared
        /// when a player reports it is done.
        /// </summary>
        private object currentSlideIn;

        public RelationshipsManager()
        {
        }

        /// <summary>
        /// Both players are kept so Uninit can unsubscribe them; only the relationship player
        /// reacts to clicks.
        /// </summary>
        public void Init(FenbeVex.SequencePlayer.SequencePlayer relationshipPlayer, FenbeVex.SequencePlayer.SequencePlayer romancePlayer)
        {
            userDataModel.OnCharacterStateChanged += OnCharacterStateChanged;
            romanceViewModel.OnAppointmentReadyToCollect += HandleAppointmentReadyToCollect;
            gameResourceModel.OnTransactionApplied += GameResourceEventHandler;
            globalViewModel.quests.OnConversationShown += OnConversationShownHandler;
            globalViewModel.quests.OnPhoneIsRingingChangedChanged += OnPhoneStateChangedHandler;
            popUpManager.OnAllPopupsRemoved += OnAllPopupsRemoved;
            // Resource events come through the event manager instead of a model delegate, so
            // Uninit removes this one with RemoveListener.
            eventManager.AddListener<GameResourceEvent>(CollectedResourceEventHandler);


            this.relationshipPlayer = relationshipPlayer;
            relationshipPlayer.OnClick += HandleRelationShipFlyInClicked;
            relationshipPlayer.OnPlayerDone += OnSlideInPlayerDone;

            this.romancePlayer = romancePlayer;
            romancePlayer.OnPlayerDone += OnSlideInPlayerDone;
        }

        public void Uninit()
        {
            userDataModel.OnCharacterStateChanged -= OnCharacterStateChanged;
            romanceViewModel.OnAppointmentReadyToCollect -= HandleAppointmentReadyToCollect;
            gameResourceModel.OnTransactionApplied -= GameResourceEventHandler;
            globalViewModel.quests.OnConversationShown -= OnConversationShownHandler;
            globalViewModel.quests.OnPhoneIsRingingChangedChanged -= OnPhoneStateChangedHandler;
            popUpManager.OnAllPopupsRemoved -= OnAllPopupsRemoved;
            eventManager.RemoveListener<GameResourceEvent>(CollectedResourceEventHandler);


            relationshipPlayer.OnClick -= HandleRelationShipFlyInClicked;
            relationshipPlayer.OnPlayerDone -= OnSlideInPlayerDone;

            romancePlayer.OnPlayerDone -= OnSlideInPlayerDone;
        }

        /// <summary>
        /// Either player finishing frees the single slot and starts the next queued slide-in, if
        /// one is allowed.
        /// </summary>
        private void OnSlideInPlayerDone(FenbeVex.SequencePlayer.SequencePlayer player)
        {
            currentSlideIn = null;
            PlayNext(null, null);
        }

        /// <summary>
        /// Copies the pending level change from the game resource model into the local fields and
        /// tries to show its popup; a null id there makes this do nothing.
        /// </summary>
        public void TryToShowLevelUpPopupIfPendingRelationshipRewardsExist()
        {
            relationshipLeveledUpCharacterId = gameResourceModel.RelationshipLeveledUpCharacterId;
            relationshipLeveledUpAmount = gameResourceModel.RelationshipLeveledUpAmount;
            TryToShowLevelUpPopup();
        }

        private void GameResourceEventHandler(TransactionBatch batch)
        {
            // Only transactions on RelationshipLevel resources count, and each one is handled as a
            // level change of its Value for its character.
            GameResourceTransaction[] serverResults = batch.transaction.OfType<GameResourceTransaction>();

            IList<GameResourceTransaction> transactions = serverResults.FindAll(x => x.resource != null && x.resource.type == GameResourceType.RelationshipLevel);


            if (transactions != null)
            {
                foreach (var trans in transactions)
                {
                    HandleRelationshipLevelUp(trans.resource, trans.Value);
                }
            }
        }


        /// <summary>
        /// Point gains drive the progress slide-in. Skip mode, non-UpdateView events, pending
        /// events and gains below 1 after the int conversion, such as 0 or a loss, are ignored.
        /// </summary>
        private void CollectedResourceEventHandler(GameResourceEvent resourceEvent)
        {
            if (globalViewModel.SkipModeEnabled)
                return;
            if (resourceEvent.type != GameResourceEvent.GameResourceEventType.UpdateView || resourceEvent.pending)
                return;

            int diff = (int) resourceEvent.value;
            if (diff < 1)
                return;

            GameResourceConfig config = (GameResourceConfig) resourceEvent.config;
            if (config.type == GameResourceType.RelationshipPoints)
            {
                // Characters the override classifies as romantic get no point slide-in; in this
                // base class none are.
                CharacterConfig character = Characters.GetCharacterByRelationshipResource(config);
                bool isRomantic = IsRomanceCharacter(character);

                if (isRomantic)
                    return;

                HandleRelationshipPoints(config, diff, null);

                // The character list refreshes after every handled point gain, even when
                // HandleRelationshipPoints returns without queuing anything.
                relationshipViewModel.UpdateCharacters();
            }
        }

        void OnAllPopupsRemoved()
        {
            PlayNext(null, null);
        }

        private void OnConversationShownHandler(bool show, ConversationTypeEnum type)
        {
            // Closing a conversation advances the queue only after waiting one frame.
            if (show == false)
                CoroutineExecutor.StartCoroutine(PlayNextWithDelay());
        }

        System.Collections.IEnumerator PlayNextWithDelay()
        {
            // After the frame the queue advances only if no conversation reopened and no popup is
            // active.
            yield return null;
            if (globalViewModel.quests.ConversationShown == false && popUpManager.IsAnyPopupActive == false)
                PlayNext(null, null);
        }

        private void OnPhoneStateChangedHandler(bool value)
        {
            // Phone state changes advance the queue only when slide-ins are allowed; PlayNext
            // checks that flag again before dequeuing.
            if (globalViewModel.CanShowSlideIn)
                PlayNext(null, null);
        }

        /// <summary>
        /// Resources with no matching character are dropped; otherwise this change overwrites any
        /// earlier pending one before the popup is tried.
        /// </summary>
        private void HandleRelationshipLevelUp(GameResourceConfig config, int diffAmount)
        {
            CharacterConfig character = Characters.GetCharacterByRelationshipResource(config);
            if (character == null)
                return;

            relationshipLeveledUpCharacterId = character.id;
            relationshipLeveledUpAmount = diffAmount;
            TryToShowLevelUpPopup();
        }

        /// <summary>
        /// Queues a four-step slide-in: show the bar at the old progress, animate to the new
        /// progress, run onDone, then hide after 2 seconds if nothing else is queued.
        /// </summary>
        void HandleRelationshipPoints(GameResourceConfig config, int diff, Action onDone)
        {
            character = Characters.GetCharacterByRelationshipResource(config);
            if (character == null)
            {
                return;
            }

            RelationshipCharacterViewData newViewData = relationshipHelper.ToRelationshipCharacter(character);
            // The same config, progress and level as the last shown data means this state was
            // already displayed, so nothing is queued.
            if(currentRelationshipCharacter != null && currentRelationshipCharacter.Config == newViewData.Config
                                                   && currentRelationshipCharacter.CurrentProgress == newViewData.CurrentProgress
                                                   && currentRelationshipCharacter.Level == newViewData.Level)
            {
                return;
            }

            currentRelationshipCharacter = newViewData;
            // The start point is the new progress minus the gain, e.g. 30 with a gain of 10 starts
            // the bar at 20; a result of zero or below queues nothing, though the new data is
            // still remembered.
            int previousProgress = newViewData.CurrentProgress - diff;
            if (previousProgress <= 0)
                return;

            Queue<IProgressAnimation> animQueue = new Queue<IProgressAnimation>();
            animQueue.Enqueue(new ProgressShow(resourceManager.LoadSpriteFromAtlas(character.characterQuestSpritePath),
                newViewData.Level, previousProgress,
                newViewData.NextLevelProgress, character.IsRomanceCharacter));
            animQueue.Enqueue(new ProgressAnimateTo(newViewData.CurrentProgress));
            animQueue.Enqueue(new ProgressAction(onDone));

            animQueue.Enqueue(new ProgressHideInSecondsIfThereIsNoMoreTasks(2));

            PlayNext(animQueue, relationshipPlayer);
        }

        /// <summary>
        /// Romance characters open the romance activities tab once UnlockRomance exists; otherwise
        /// the relationship tab opens for the character if UnlockRelationship exists, and a click
        /// does nothing when neither applies.
        /// </summary>
        void HandleRelationShipFlyInClicked(FenbeVex.SequencePlayer.SequencePlayer e)
        {
            if (character.IsRomanceCharacter && checkpointModel.HasCheckpoint("UnlockRomance"))
            {
                viewUtil.ShowRelationshipPopup(RomanceTabId.RomanceActivities, null);
            }
            else if (checkpointModel.HasCheckpoint("UnlockRelationship"))
            {
                viewUtil.ShowRelationshipPopup(RomanceTabId.Relationship, character);
            }
        }

        /// <summary>
        /// Appointment slide-ins are skipped while the activities view is open or appointment
        /// slide-ins are disallowed; otherwise they show the appointment text and its rewards, then
        /// hide after 2 seconds.
        /// </summary>
        void HandleAppointmentReadyToCollect(RomanticAppointmentVO vo)
        {
            if (globalViewModel.RomanceActivitiesViewIsOpen)
                return;

            if (globalViewModel.CanShowAppointmentSlideIn == false)
                return;

            RomanticAppointmentConfig config = romanticConfig.GetConfig(vo);
            RomanticAppointmentReward romanticReward = romanticConfig.GetReward(config);

            Queue<IProgressAnimation> animQueue = new Queue<IProgressAnimation>();
            animQueue.Enqueue(new ProgressShow(config.descriptionText.TextKey.Translate()));
            animQueue.Enqueue(new ProgressShowReward(romanticReward.rewards));
            animQueue.Enqueue(new ProgressHideInSecondsIfThereIsNoMoreTasks(2));

            PlayNext(animQueue, romancePlayer);
        }

        /// <summary>
        /// A null sequence only retries the queue; a new sequence is appended first. Nothing starts
        /// while a slide-in runs. When idle, the head plays only if slide-ins are allowed, and
        /// SlideInIsShowing becomes false when nothing starts, even if items remain queued.
        /// </summary>
        void PlayNext(Queue<IProgressAnimation> sequence, FenbeVex.SequencePlayer.SequencePlayer player)
        {
            if (sequence != null)
                slideInQueue.Enqueue(new KeyValuePair<FenbeVex.SequencePlayer.SequencePlayer, System.Collections.IEnumerable>(player, sequence));

            if (currentSlideIn == null)
            {
                if (slideInQueue.Count > 0 && globalViewModel.CanShowSlideIn)
                {
                    var pair = slideInQueue.Dequeue();
                    currentSlideIn = pair.Key;
                    pair.Key.PlaySequence(pair.Value as Queue<IProgressAnimation>);
                    globalViewModel.SlideInIsShowing = true;
                }
                else
                    globalViewModel.SlideInIsShowing = false;
            }
        }

        /// <summary>
        /// Consumes the pending level change after collecting pending relationship point drops. In
        /// skip mode no popup appears, rewards are given at once and the pending fields stay set.
        /// Otherwise a character that IsRomanceCharacter reports as romantic gets no popup, one
        /// whose config flags romance gets the romance popups, and any other gets the standard
        /// level-up popup; in every non-skip case the pending fields are reset afterwards.
        /// </summary>
        void TryToShowLevelUpPopup()
        {
            if (relationshipLeveledUpCharacterId == null)
            {
                return;
            }

            CharacterConfig config = Characters.GetCharacterConfig(relationshipLeveledUpCharacterId);
            if (config == null)
            {
                return;
            }

            resUtils.CollectPendingDropItems(false, GameResourceType.RelationshipPoints);
            if (globalViewModel.SkipModeEnabled == false)
            {
                var level = resUtils.GetValue(config.relationShipLevel.id);
                NewRelationshipLevelPopupModel model = new NewRelationshipLevelPopupModel();
                model.Inject();
                model.Init(config, level, relationshipLeveledUpAmount);

                bool isRomantic = IsRomanceCharacter(config);
                if (!isRomantic)
                {
                    if (config.IsRomanceCharacter)
                    {
                        DecideToShowRomanceLevelPopup(model);
                    }
                    else
                    {
                        // Rewards are granted when the popup finishes hiding, not when it appears.
                        var popup = popUpManager.Show<IRelationshipLevelUpPopup>(null, true, true, false, false);
                        popup.model = model;
                        popup.SetData(config, relationshipLeveledUpAmount);
                        popup.OnHideComplete += GiveRelationshipLevelUpRewards;
                        ShowRewards(popup.RewardsWidget, model);
                    }
                }

                Reset();
            }
            else
            {
                GiveRelationshipLevelUpRewards(null);
            }
        }

        /// <summary>
        /// A positive amount shows the romance level-up popup; zero or a negative amount shows the
        /// level-down popup with the current level as text.
        /// </summary>
        void DecideToShowRomanceLevelPopup(NewRelationshipLevelPopupModel model)
        {
            if (relationshipLeveledUpAmount > 0)
            {
                ShowRomanceLevelupPopup(model);
            }
            else
            {
                IRomanceLevelDownPopup popup = popUpManager.Show<IRomanceLevelDownPopup>(null, true, true, false, true);
                // Reads the level of the character whose level changed.
                var level = resUtils.GetValue(model.character.relationShipLevel.id);
                popup.SetData(level.ToString());
                popup.OnHideComplete += GiveRelationshipLevelUpRewards;
            }
        }

        void ShowRomanceLevelupPopup(NewRelationshipLevelPopupModel model)
        {
            NewRomanceLevelPopup popup = popUpManager.Show<NewRomanceLevelPopup>(null, true, true, false, true);
            popup.model = model;
            popup.SetData(model.character, relationshipLeveledUpAmount);
            popup.OnHideComplete += GiveRelationshipLevelUpRewards;
            ShowRewards(popup.RewardsWidget, model);
        }

        void ShowRewards(FenbeVex.Core.UI.IRewardsWidget rewardsWidget, NewRelationshipLevelPopupModel model)
        {
            foreach (GameResourceTransaction data in model.reward)
            {
                rewardsWidget.AddReward(data.minValue, data.resource, data.resource.sprite, string.Empty, false);
            }

            foreach (NewRelationshipLevelPopupModel.UnlockedItemData data in model.unlockedLocations)
            {
                // Each location gets a new GameResourceConfig carrying its icon and a fixed id,
                // because AddReward takes a resource config.
                GameResourceConfig config = ScriptableObject.CreateInstance<GameResourceConfig>();
                config.sprite = data.iconSprite;
                config.id = 3000;
                rewardsWidget.AddReward(1, config, data.iconSprite, data.message, false);
            }

            {
                // Furniture and clothes become one row each holding the unlock count, unlike
                // RelationshipHelper's one row per item; the furniture resource comes from
                // config.GameResources and the clothes resource from the injected collection.
                GameResourceConfig furnitureResource = config.GameResources.GetGameResource(GameResourceEnum.Furniture);
                if (model.unlockedImageItems.Count > 0)
                {
                    string furnitureMessage = localization["unlocked.newfurniture"];
                    rewardsWidget.AddReward(model.unlockedImageItems.Count, furnitureResource, null,
                        furnitureMessage);
                }

                if (model.unlockedClothes.Count > 0)
                {
                    GameResourceConfig clothesResource =
                        gameResourcesConfig.GetGameResource(GameResourceEnum.Clothes);

                    rewardsWidget.AddReward(model.unlockedClothes.Count, clothesResource, null,
                        localization["unlocked.newclothes"]);
                }
            }
        }

        /// <summary>
        /// The base class treats no character as romantic; RomanceRelationshipsManager overrides
        /// this, which suppresses point slide-ins and level popups for the characters it flags.
        /// </summary>
        protected virtual bool IsRomanceCharacter(CharacterConfig character)
        {
            return false;
        }

        /// <summary>
        /// Builds, injects and runs a GiveRelationshipLevelUpRewardsCommand; the popup argument is
        /// not read, so skip mode passes null.
        /// </summary>
        void GiveRelationshipLevelUpRewards(FenbeVex.Core.UI.IPopUpView popupView)
        {
            GiveRelationshipLevelUpRewardsCommand command = new GiveRelationshipLevelUpRewardsCommand();
            command.Inject();

            commandExecutor.Execute(command, null);
        }

        /// <summary>
        /// Clears the pending level change, so TryToShowLevelUpPopup returns early until a new
        /// change arrives.
        /// </summary>
        void Reset()
        {
            relationshipLeveledUpAmount = 0;
            relationshipLeveledUpCharacterId = null;
        }

        /// <summary>
        /// Every state change shows a major-event popup with the character's happy sprite,
        /// localized name, new state and localized message; skip mode is not checked here.
        /// </summary>
        void OnCharacterStateChanged(string id, FenbeVex.Game.Characters.CharacterStateWithMsg stateWithMsg)
        {
            IMajorCharacterEventPopup popup = popUpManager.Show<IMajorCharacterEventPopup>(null, true, true, false, true);
            CharacterConfig character = Characters.GetCharacterConfig(id);
            popup.SetData(resourceManager.LoadSpriteFromAtlas(character.characterHappySpritePath),
                localization.Get(character.name),
                stateWithMsg.state,
                localization.Get(stateWithMsg.message));
        }
    }
}
