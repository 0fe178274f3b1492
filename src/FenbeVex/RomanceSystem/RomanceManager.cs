/*
 * Runs romance encounters in the current location. On scene load it picks one character for a
 * date, an intro or a chat, loads and places that character with a dialog button, and queues phone
 * calls that invite characters to a date. Init subscribes to the spawn-position and dialog-button
 * events and to the conversation manager's show and hide events, and Uninit removes them, so Init
 * must run before anything else. A button press moves both characters to their spawn points and
 * starts the matching conversation. When a conversation hides, flags set at its start tell which
 * kind ended, and romance-state commands then advance that character's date cycle.
 */
namespace FenbeVex.RomanceSystem
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Hollywood.Configs;
    using Hollywood.Views.RomanceViews;

    using FenbeVex.Configs;
    using FenbeVex.Controller;
    using FenbeVex.DialogEngine;
    using FenbeVex.DialogEngine.Scripts;
    using FenbeVex.DialogEngine.Scripts.Nodes;
    using FenbeVex.Game.ApplicationModels;
    using FenbeVex.Game.Characters;
    using FenbeVex.Game.Events;
    using FenbeVex.ResourcesEngine;
    using FenbeVex.Core.UI;
    using FenbeVex.IoC;
    using FenbeVex.IoC.Events;
    using FenbeVex.LocationSystem;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.QuestEngine.UI;
    using FenbeVex.QuestEngine.Utilities;
    using FenbeVex.UserResourceEngine.Configs;
    using FenbeVex.UserResourceEngine.Models;
    using FenbeVex.UserResourceEngine.Utils;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using FenbeVex.Utilities.Tweening;

    using UnityEngine;
    using UnityEngine.Events;
    using Object = UnityEngine.Object;

    /// <summary>
    /// Keeps all flow state in instance fields that are shared by coroutines and event handlers
    /// running at different times, so a value set during scene load is read later when a
    /// conversation ends.
    /// </summary>
    public class RomanceManager : Injectable, IRomanceManager
    {
        /// <summary>
        /// Services arrive through the Inject attribute and are never assigned in this class, so
        /// they must be filled before Init runs.
        /// </summary>
        [Inject] private IEventManager eventManager;
        [Inject] private Config config;
        [Inject] private ConversationManager conversationManager;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private IResourceManager resManager;
        [Inject] private ICharacterFactory characterFactory;
        [Inject] private IDressUpHelper dressUpHelper;
        [Inject] private DefaultCharacterManager defaultCharacterManager;
        [Inject] private ITween tween;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private ITimeProvider timeProvider;
        [Inject] private IGameResourceModel gameResourceModel;
        [Inject] private PopUpManager popUpManager;
        [Inject] private IResourceUtils resUtils;

        /// <summary>
        /// Created in Init; every placement, fade and dialog-position call goes through it, so
        /// those paths need Init first.
        /// </summary>
        private DialogVisualUtility dialogVisualUtility;

        /// <summary>
        /// Compared by reference in GetDialogPosition to tell player lines from romance-character
        /// lines.
        /// </summary>
        private CharacterConfig playerCharacterConfig;
        /// <summary>
        /// Set only by RomanceCharacterSpawnPositionEventHandler. MoveCharacters reads it, so the
        /// player spawn event must arrive before a dialog button is pressed.
        /// </summary>
        private Transform playerSpawnTransform;
        /// <summary>
        /// While this is null, CreateRomanceCharactersOnSceneRoutine stops at once. It is also the
        /// parent for the dialog button and the source of the dialog bubble's parent.
        /// </summary>
        private Transform romanceCharacterSpawnTransform;
        private GameObject playerGameObject;
        private GameObject romanceCharacterGameObject;
        /// <summary>
        /// Chosen in AddSceneLoadCharacters and read later by StartInteraction and
        /// HideCharacterConversationHanlder, so it must stay unchanged between the scene load and
        /// the end of that conversation.
        /// </summary>
        private RomanceConversationType romanceConversationType;
        /// <summary>
        /// Set when any romance conversation starts and cleared by the hide handlers. While it is
        /// non-null, the scene-load routine skips scheduling new phone calls.
        /// </summary>
        private CharacterConfig currentRomanceCharacter;
        /// <summary>
        /// Set by StartAPhoneCallWithCharacter or StartInteraction. The hide handlers read its id
        /// to build the state commands, so it must still refer to the conversation that just ended.
        /// </summary>
        private RomanceDateConversation currentRomanceDateConversation;
        /// <summary>
        /// Rebuilt by each CheckForPhoneCall and drained one entry per finished phone conversation.
        /// </summary>
        private Queue<CharacterConfig> phoneCallQueue;
        /// <summary>
        /// Null until AddSceneLoadCharacters creates a new character view;
        /// SetRomanceDialogButtonActive ignores a null value.
        /// </summary>
        private IRomanceDialogButtonView romanceDialogButtonView;
        /// <summary>
        /// Each flag is raised when its conversation kind starts. HideConversationHanlder checks
        /// the character flag before the phone flag and clears only the one it handles.
        /// </summary>
        private bool romancePhoneConversationActive;
        private bool romanceCharacterConversationActive;
        private LocationModel locationModel;
        private CharactersModel charactersModel;

        public RomanceManager()
        {
        }

        /// <summary>
        /// Must run before any other member, because it creates dialogVisualUtility and caches the
        /// models and the player config that the rest of the class reads.
        /// </summary>
        public void Init()
        {
            // The location and character models are resolved here rather than injected, so they
            // are only available after Init.
            this.locationModel = this.Resolve<LocationModel>();
            this.charactersModel = this.Resolve<CharactersModel>();
            this.playerCharacterConfig = this.config.Characters.PlayerCharacterConfig;
            this.dialogVisualUtility = new DialogVisualUtility();

            this.eventManager.AddListener<RomanceCharacterSpawnPositionEvent>(this.RomanceCharacterSpawnPositionEventHandler);
            this.eventManager.AddListener<RomanceDialogButtonEvent>(this.RomanceDialogButtonEventHandler);

            // Hooks into every conversation the manager shows or hides, not only romance ones; the
            // handlers use the flags to pick out romance conversations.
            this.conversationManager.hideEvent += HideConversationHanlder;
            this.conversationManager.showEvent += ShowConversationHanlder;
        }

        /// <summary>
        /// Removes exactly the handlers Init added. Method-group delegates compare equal by target
        /// and method, so the -= lines detach the earlier subscriptions.
        /// </summary>
        public void Uninit()
        {
            this.eventManager.RemoveListener<RomanceCharacterSpawnPositionEvent>(this.RomanceCharacterSpawnPositionEventHandler);
            this.eventManager.RemoveListener<RomanceDialogButtonEvent>(this.RomanceDialogButtonEventHandler);

            this.conversationManager.hideEvent -= HideConversationHanlder;
            this.conversationManager.showEvent -= ShowConversationHanlder;
        }

        /// <summary>
        /// Callers must wait on the routine. The callback is reported only when
        /// AddSceneLoadCharacters runs, so it is never invoked when the romance spawn transform is
        /// missing.
        /// </summary>
        public IEnumerator CreateRomanceCharactersOnSceneRoutine(Action<bool> callback)
        {
            if (this.romanceCharacterSpawnTransform == null)
            {
                yield break;
            }

            // Date invitations and phone calls are scheduled only when no romance conversation
            // holds currentRomanceCharacter.
            if (this.currentRomanceCharacter == null)
            {
                SetNextConversationToCallToDate();
                CheckForPhoneCall();
            }

            // Runs the character loading as its own coroutine and waits for it, so the caller's
            // yield completes only after the character is placed.
            yield return CoroutineExecutor.StartCoroutine(this.AddSceneLoadCharacters(callback)).coroutine;
        }

        /// <summary>
        /// Rebuilds the call queue from scratch and starts the first call. Each later call starts
        /// from HidePhoneConversationHanlder once the previous phone conversation hides.
        /// </summary>
        public void CheckForPhoneCall()
        {
            this.phoneCallQueue = new Queue<CharacterConfig>();
            // The cooldown filter comes first, so a character still in cooldown is not called even
            // if it is in CallToDate state.
            CharacterConfig[] characters = this.GetCharactersInNotInCooldown(this.timeProvider, this.charactersModel, this.config.RomanceCharacterConfigs);
            foreach (CharacterConfig character in characters)
            {
                bool inCallToDate = this.charactersModel.IsInThisRomanceState(character.id, RomanceDateConversationState.CallToDate);
                if (inCallToDate)
                {
                    this.phoneCallQueue.Enqueue(character);
                }
            }

            CheckForNextPhoneCall();
        }

        /// <summary>
        /// Moves at most one character into CallToDate per call. Characters are taken in config
        /// order, and the first available one that still has an unstarted date conversation is
        /// chosen.
        /// </summary>
        private void SetNextConversationToCallToDate()
        {
            RomanceCharacterConfig[] configs = this.config.RomanceCharacterConfigs;
            foreach (RomanceCharacterConfig config in configs)
            {
                CharacterConfig character = config.character;
                bool isAvailable = this.charactersModel.GetIsAvailable(character.id);
                if (isAvailable)
                {
                    RomanceDateConversation romanceDateConversation = GetNextRomanceDateConversation(config: this.config, character: character, charactersModel: this.charactersModel);
                    if (romanceDateConversation != null)
                    {
                        this.SetRomanceCallToDateCommand(character: character, id: romanceDateConversation.id);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the levels in order and returns the first date conversation whose state is None.
        /// For example, if level 0 holds conversation a in StartDate and b in None, b is returned
        /// and later levels are not read. It returns null when every conversation has a state.
        /// </summary>
        private RomanceDateConversation GetNextRomanceDateConversation(Config config, CharacterConfig character, CharactersModel charactersModel)
        {
            RomanceCharacterConfig romanceCharacterConfig = config.RomanceCharacterConfigs.Find(x => x.character == character);
            RomanceDateConversation romanceDateConversation = null;
            foreach (RomanceLevel romanceLevel in romanceCharacterConfig.romanceLevels)
            {
                if (romanceDateConversation != null)
                {
                    break;
                }

                foreach (RomanceDateConversation item in romanceLevel.romanceDateConversations)
                {
                    RomanceDateConversationState romanceDateConversationState= charactersModel.GetRomanceConversationState(character.id, item.id);
                    if (romanceDateConversationState == RomanceDateConversationState.None)
                    {
                        romanceDateConversation = item;
                        break;
                    }
                }
            }

            return romanceDateConversation;
        }

        /// <summary>
        /// Starts at most one call. The queue advances only when this method runs again, so phone
        /// calls never overlap.
        /// </summary>
        private void CheckForNextPhoneCall()
        {
            if (this.phoneCallQueue.Count > 0)
            {
                StartAPhoneCallWithCharacter(this.phoneCallQueue.Dequeue());
            }
        }

        /// <summary>
        /// Uses the date conversation in CallToDate state at the character's current relationship
        /// level. Only a missing callToDateConversation moves straight on to the next queued
        /// character.
        /// </summary>
        private void StartAPhoneCallWithCharacter(CharacterConfig character)
        {
            RomanceCharacterConfig romanceCharacterConfig = this.config.RomanceCharacterConfigs.Find(x => x.character == character);
            if (romanceCharacterConfig != null)
            {
                this.currentRomanceDateConversation = GetCurrentDateConversation(romanceCharacterConfig: romanceCharacterConfig, state: RomanceDateConversationState.CallToDate);
                if (this.currentRomanceDateConversation != null)
                {
                    // Only the first collection of the date conversation is used for the call.
                    DateConversationCollection dateConversationCollection = this.currentRomanceDateConversation.dateConversationCollections.First();
                    if (dateConversationCollection != null)
                    {
                        Conversation conversation = dateConversationCollection.callToDateConversation;
                        if (conversation != null)
                        {
                            StartPhoneConversation(conversation: conversation, character: character);
                        }
                        else
                        {
                            // Skips a character whose date has no phone conversation, so the rest
                            // of the queue is still tried.
                            CheckForNextPhoneCall();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the scene's romance character, reports through the callback whether one exists,
        /// then loads its bundles and places it. Date characters come first, and intro or chat
        /// characters are used only when no date is set at this location.
        /// </summary>
        private IEnumerator AddSceneLoadCharacters(Action<bool> callback)
        {
            // The player view comes from the quest character cache and falls back to the default
            // character view, so playerGameObject is set even when no romance character is found.
            this.playerGameObject = this.globalViewModel.quests.cachedCharacters.GetPlayerCharacterGameObject;
            if (this.playerGameObject == null)
            {
                this.playerGameObject = this.defaultCharacterManager.DefaultCharacterView.gameObject;
            }

            LocationConfig currentLocation = this.locationModel.CurrentLocationConfig;
            RomanceCharacterConfig[] romanceCharacterConfigs = this.config.RomanceCharacterConfigs;
            // The type is set to Date here. Intro or Chat is set only on the branch below, and
            // when no character is found the field keeps its previous value.
            CharacterConfig character = GetRomanceDateInThisLocation(location: currentLocation, romanceCharacterConfigs: romanceCharacterConfigs, charactersModel: this.charactersModel);
            if (character != null)
            {
                if (character != null)
                {
                    this.romanceConversationType = RomanceConversationType.Date;
                }
            }
            else
            {
                character = GetRomanceIntroOrChatCharacterInThisLocation(location: currentLocation, gameResourceModel: this.gameResourceModel);
                if (character != null)
                {
                    // Chooses Chat over Intro when the character already has a relationship; see
                    // HasRelationship for the rule.
                    bool hasRelationship = HasRelationship(character: character, gameResourceModel: this.gameResourceModel);
                    if (hasRelationship)
                    {
                        this.romanceConversationType = RomanceConversationType.Chat;
                    }
                    else
                    {
                        this.romanceConversationType = RomanceConversationType.Intro;
                    }
                }
            }

            if (character != null)
            {
                // The callback reports true before the bundles finish loading, so the caller
                // learns a character exists before the view is ready.
                callback.Dispatch(true);

                CharacterConfig[] requiredCharacters = new CharacterConfig[] { character };
                CoroutineExecutor.CoroutineItem loadCharacters = CoroutineExecutor.StartCoroutine(this.resManager.LoadRequiredCharacterBundles(requiredCharacters));

                yield return loadCharacters.coroutine;

                // A view already in the cache is reused as it is. Only a newly created view is
                // placed at the spawn point and given a dialog button.
                this.romanceCharacterGameObject = this.globalViewModel.quests.cachedCharacters.GetCharacterObject(character);
                if (this.romanceCharacterGameObject == null)
                {
                    this.romanceCharacterGameObject = this.dialogVisualUtility.CreateCharacterView(
                        dressUpHelper: this.dressUpHelper,
                        characterFactory: this.characterFactory,
                        characterConfig: character,
                        clothesConfigs: character.DefaultClothes,
                        colorConfigs: character.DefaultColors);

                    // The new view is added to the cache so that GetDialogPosition and
                    // HideAllCharactersExcept can find it later.
                    this.globalViewModel.quests.cachedCharacters.AddCharacter(character: character, gameObject: this.romanceCharacterGameObject);
                    SetCharacterTransform(this.romanceCharacterGameObject, this.romanceCharacterSpawnTransform, character);

                    this.romanceDialogButtonView = CreateRomanceDialogButton(romanceCharacterGameObject, this.resManager);
                    // The button carries the character id, which comes back in
                    // RomanceDialogButtonEvent and drives RomanceDialogButtonEventHandler.
                    this.romanceDialogButtonView.SetData(character.id);
                }
            }
            else
            {
                callback.Dispatch(false);
            }
        }

        /// <summary>
        /// The event's playerPosition flag chooses which spawn transform is stored; any other event
        /// overwrites the romance spawn.
        /// </summary>
        private void RomanceCharacterSpawnPositionEventHandler(RomanceCharacterSpawnPositionEvent e)
        {
            if (e.playerPosition)
            {
                this.playerSpawnTransform = e.transform;
            }
            else
            {
                this.romanceCharacterSpawnTransform = e.transform;
            }
        }

        /// <summary>
        /// Looks up the character by the id stored on the button and runs the whole interaction as
        /// a coroutine.
        /// </summary>
        private void RomanceDialogButtonEventHandler(RomanceDialogButtonEvent e)
        {
            CharacterConfig character = this.config.Characters.GetCharacterConfig(e.characterId);
            CoroutineExecutor.StartCoroutine(this.StartInteraction(character));
        }

        /// <summary>
        /// Waits for MoveCharacters to finish, then chooses the conversation from
        /// romanceConversationType. Intro and Chat always take the first conversation of their
        /// list. For a date, a conversation already in FinishDate state starts directly; otherwise
        /// the player is asked first.
        /// </summary>
        private IEnumerator StartInteraction(CharacterConfig character)
        {
            RomanceCharacterConfig romanceCharacterConfig = this.config.RomanceCharacterConfigs.Find(x => x.character == character);
            yield return CoroutineExecutor.StartCoroutine(MoveCharacters(character)).coroutine;//wait for moving to stop

            if (this.romanceConversationType == RomanceConversationType.Intro)
            {
                Conversation conversation = romanceCharacterConfig.romanceIntroConversations.First();
                StartCharacterConversation(conversation: conversation, character: character);
            }
            else if (this.romanceConversationType == RomanceConversationType.Chat)
            {
                Conversation conversation = romanceCharacterConfig.romanceChatConversations.First();
                StartCharacterConversation(conversation: conversation, character: character);
            }
            else
            {
                // If a date conversation at the current level is in FinishDate state, it starts
                // without the popup.
                this.currentRomanceDateConversation = GetCurrentDateConversation(romanceCharacterConfig: romanceCharacterConfig, state: RomanceDateConversationState.FinishDate);
                if (this.currentRomanceDateConversation == null)
                {
                    IStartRomanceDatePopup startRomanceDatePopup = this.popUpManager.Show<IStartRomanceDatePopup>(null, true, true, false);
                    startRomanceDatePopup.SetData();
                    // The date starts only when the popup closes with StartDate set. Closing it
                    // any other way leaves the date untouched.
                    startRomanceDatePopup.OnCloseStarted = () =>
                    {
                        if (startRomanceDatePopup.StartDate)
                        {
                            this.currentRomanceDateConversation = GetCurrentDateConversation(romanceCharacterConfig: romanceCharacterConfig, state: RomanceDateConversationState.StartDate);
                            if (this.currentRomanceDateConversation != null)
                            {
                                // Moves the StartDate conversation to FinishDate before it starts,
                                // so a later interaction at this level takes the direct path
                                // above.
                                SetRomanceFinishDateCommand command = new SetRomanceFinishDateCommand(character, this.currentRomanceDateConversation.id);
                                command.Inject();
                                this.commandExecutor.Execute(command);

                                StartRomanceDateConversation(character: character);
                            }
                        }
                    };
                }
                else
                {
                    StartRomanceDateConversation(character: character);
                }
            }
        }

        /// <summary>
        /// Plays the dateConversation of the first collection; this is the same collection the
        /// phone call used for callToDateConversation.
        /// </summary>
        private void StartRomanceDateConversation(CharacterConfig character)
        {
            DateConversationCollection dateConversationCollection = this.currentRomanceDateConversation.dateConversationCollections.First();
            if (dateConversationCollection != null)
            {
                Conversation conversation = dateConversationCollection.dateConversation;
                StartCharacterConversation(conversation: conversation, character: character);
            }
        }

        /// <summary>
        /// Hides every other cached character, fades out whichever of the two is far from its
        /// spawn, snaps both to their spawns, then fades them in. The fade time is 1 second.
        /// </summary>
        private IEnumerator MoveCharacters(CharacterConfig character)
        {
            // Waits one frame before touching the views.
            yield return null;

            int time = 1;
            CharacterConfig[] characters = new CharacterConfig[] { character, this.playerCharacterConfig };
            this.globalViewModel.quests.cachedCharacters.HideAllCharactersExcept(
                characters: characters,
                time: time);

            bool fade = false;
            // A gap of more than 10 world units on x counts as far. For example, a character at x
            // 25 with its spawn at x 0 is 25 away, so it fades out before the jump.
            if (Mathf.Abs(this.romanceCharacterGameObject.transform.position.x - this.romanceCharacterSpawnTransform.transform.position.x) > 10)
            {
                fade = true;
                this.dialogVisualUtility.FadeCharacter(character: this.romanceCharacterGameObject, fadeIn: false, time: time, tween: this.tween);
            }

            if (Mathf.Abs(this.playerGameObject.transform.position.x - this.playerSpawnTransform.transform.position.x) > 10)
            {
                fade = true;
                this.dialogVisualUtility.FadeCharacter(character: this.playerGameObject, fadeIn: false, time: time, tween: this.tween);
            }

            // The 1 second wait happens only if at least one fade-out ran, so characters already
            // near their spawns jump without a pause.
            if (fade)
            {
                yield return new WaitForSeconds(time);
                fade = false;
            }

            // Both views are re-placed on every interaction, using the same parent, rotation and
            // scale as their first placement.
            SetCharacterTransform(this.romanceCharacterGameObject, this.romanceCharacterSpawnTransform, character);
            SetCharacterTransform(this.playerGameObject, this.playerSpawnTransform, this.playerCharacterConfig);

            // The same 10 unit test runs again after placement, so any character within 10 units
            // of its spawn is faded in.
            if (Mathf.Abs(this.romanceCharacterGameObject.transform.position.x - this.romanceCharacterSpawnTransform.transform.position.x) <= 10)
            {
                fade = true;
                this.dialogVisualUtility.FadeCharacter(character: this.romanceCharacterGameObject, fadeIn: true, time: time, tween: this.tween);
            }

            if (Mathf.Abs(this.playerGameObject.transform.position.x - this.playerSpawnTransform.transform.position.x) <= 10)
            {
                fade = true;
                this.dialogVisualUtility.FadeCharacter(character: this.playerGameObject, fadeIn: true, time: time, tween: this.tween);
            }

            if (fade)
            {
                yield return new WaitForSeconds(time);
            }
        }

        /// <summary>
        /// The type and the flag must be set before StartConversation, because the hide event reads
        /// the flag when this conversation ends.
        /// </summary>
        private void StartCharacterConversation(Conversation conversation, CharacterConfig character)
        {
            conversation.type = ConversationTypeEnum.Character;
            this.romanceCharacterConversationActive = true;
            StartConversation(conversation, character);
        }

        private void StartPhoneConversation(Conversation conversation, CharacterConfig character)
        {
            conversation.type = ConversationTypeEnum.Phone;
            this.romancePhoneConversationActive = true;
            StartConversation(conversation, character);
        }

        /// <summary>
        /// Starts at the root dialog and routes resource checks and dialog positions back through
        /// this class. currentRomanceCharacter is set here for both conversation kinds.
        /// </summary>
        private void StartConversation(Conversation conversation, CharacterConfig character)
        {
            Dialog dialog = conversation.GetRootDialog();
            this.currentRomanceCharacter = character;

            this.conversationManager.StartConversation(
                newConversation: conversation,
                dialog: dialog,
                fromQuest: false,
                shouldFade: false,
                sceneChanged: true,
                checkForResourceEvent: CheckForResourceEventHandler,
                getDialogPositionEvent: GetDialogPositionHandler);
        }

        /// <summary>
        /// Uses the relationship level as an index into romanceLevels. For example, level 1 reads
        /// romanceLevels[1]. The first conversation there in the requested state is returned, and
        /// null is returned when the level is past the array end or nothing matches.
        /// </summary>
        private RomanceDateConversation GetCurrentDateConversation(RomanceCharacterConfig romanceCharacterConfig, RomanceDateConversationState state)
        {
            if (romanceCharacterConfig.romanceLevels.Length > 0)
            {
                int relationShipLevel = GetRelationshipLevel(character: romanceCharacterConfig.character, gameResourceModel: this.gameResourceModel);
                if (relationShipLevel < romanceCharacterConfig.romanceLevels.Length)
                {
                    RomanceLevel romanceLevel = romanceCharacterConfig.romanceLevels[relationShipLevel];
                    if (romanceLevel != null &&
                        romanceLevel.romanceDateConversations != null &&
                        romanceLevel.romanceDateConversations.Length > 0)
                    {
                        foreach (RomanceDateConversation item in romanceLevel.romanceDateConversations)
                        {
                            RomanceDateConversationState romanceState = this.charactersModel.GetRomanceConversationState(romanceCharacterConfig.character.id, item.id);
                            if (romanceState == state)
                            {
                                return item;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The button stays hidden while any conversation is showing.
        /// </summary>
        private void ShowConversationHanlder()
        {
            SetRomanceDialogButtonActive(false);
        }

        /// <summary>
        /// After a romance conversation, this handler runs that conversation's follow-up instead of
        /// showing the button again. Only a conversation started outside this class reactivates the
        /// button.
        /// </summary>
        private void HideConversationHanlder()
        {
            if (this.romanceCharacterConversationActive)
            {
                this.romanceCharacterConversationActive = false;
                HideCharacterConversationHanlder();
            }
            else if (this.romancePhoneConversationActive)
            {
                this.romancePhoneConversationActive = false;
                HidePhoneConversationHanlder();
            }
            else
            {
                SetRomanceDialogButtonActive(true);
            }
        }

        private void SetRomanceDialogButtonActive(bool value)
        {
            if (this.romanceDialogButtonView != null)
            {
                this.romanceDialogButtonView.Active = value;
            }
        }

        /// <summary>
        /// Runs the follow-up for the conversation type chosen at scene load. An accepted intro
        /// invites the character to their first date, a date shows the reward popup, and a chat
        /// only clears the current character.
        /// </summary>
        private void HideCharacterConversationHanlder()
        {
            if (this.romanceConversationType == RomanceConversationType.Intro)
            {
                bool accepted = IsConversationSuccessful();
                if (accepted)
                {
                    RomanceCharacterConfig romanceCharacterConfig = this.config.RomanceCharacterConfigs.Find(x => x.character == this.currentRomanceCharacter);
                    // An accepted intro always targets the first date conversation of level 0,
                    // whatever the current relationship level.
                    string id = romanceCharacterConfig.romanceLevels[0]
                                                                .romanceDateConversations[0].id;
                    SetRomanceCallToDateCommand(currentRomanceCharacter, id);
                }

                this.currentRomanceCharacter = null;
            }
            else if (this.romanceConversationType == RomanceConversationType.Date)
            {
                IRomanceDateCollectRewardsPopup romanceDateCollectRewardsPopup = this.popUpManager.Show<IRomanceDateCollectRewardsPopup>(null, true, true, false);
                romanceDateCollectRewardsPopup.SetData();
                // The reward command and the clearing of currentRomanceCharacter wait until the
                // popup starts closing, so the character stays current while the popup is open.
                romanceDateCollectRewardsPopup.OnCloseStarted = () =>
                {
                    SetRomanceCollectDateRewardsCommand command = new SetRomanceCollectDateRewardsCommand(this.currentRomanceCharacter, this.currentRomanceDateConversation.id);
                    command.Inject();
                    this.commandExecutor.Execute(command);

                    this.currentRomanceCharacter = null;
                };
            }
            else if (this.romanceConversationType == RomanceConversationType.Chat)
            {
                this.currentRomanceCharacter = null;
            }
        }

        /// <summary>
        /// Each state change is a new command that is injected and then run through the executor;
        /// the other state commands follow the same pattern.
        /// </summary>
        private void SetRomanceCallToDateCommand(CharacterConfig character, string id)
        {
            SetRomanceCallToDateCommand command = new SetRomanceCallToDateCommand(character, id);
            command.Inject();
            this.commandExecutor.Execute(command);
        }

        /// <summary>
        /// The end of a phone call moves its date conversation to StartDate. That state lets
        /// GetRomanceDateInThisLocation place the character at the date's location on a later scene
        /// load.
        /// </summary>
        private void HidePhoneConversationHanlder()
        {
            SetRomanceStartDateCommand command = new SetRomanceStartDateCommand(this.currentRomanceCharacter, this.currentRomanceDateConversation.id);
            command.Inject();
            this.commandExecutor.Execute(command);
            this.currentRomanceCharacter = null;

            // Starts the next queued call only after this one is recorded, which keeps calls one
            // after another.
            CheckForNextPhoneCall();
        }

        /// <summary>
        /// The result comes from the conversation manager's accepted value as it stands when the
        /// conversation hides.
        /// </summary>
        private bool IsConversationSuccessful()
        {
            if (this.conversationManager.accepted)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Places a view under parent with a zero position, the parent's rotation and a uniform
        /// scale of 0.48.
        /// </summary>
        private void SetCharacterTransform(GameObject characterGameObject, Transform parent, CharacterConfig character)
        {
            MZTransform mzTransform = new MZTransform();
            mzTransform.position = Vector3.zero;
            mzTransform.rotation = parent.rotation;
            mzTransform.scale = new Vector3(0.48f, 0.48f, 0.48f);

            this.dialogVisualUtility.SetCharacterTransform(
                characterObject: characterGameObject,
                parent: parent,
                character: character,
                charTransform: mzTransform,
                crop: false);
        }

        /// <summary>
        /// The conversation manager asks for a position and waits for ContinueSetDialogPosition
        /// before it goes on.
        /// </summary>
        private void GetDialogPositionHandler(Dialog dialog, bool transition, bool sceneChanged)
        {
            DialogPosition dialogPosition = GetDialogPosition(dialog, this.config.Characters);
            this.conversationManager.ContinueSetDialogPosition(dialogPosition, dialog, transition, sceneChanged);
        }

        /// <summary>
        /// A line spoken by the player uses the player view and a left bubble without a right
        /// pointer. Any other speaker is looked up in the cache and gets a right bubble with a
        /// right pointer.
        /// </summary>
        private DialogPosition GetDialogPosition(Dialog dialog, ICharacterCollectionConfig characters)
        {
            DialogPosition dialogPosition = new DialogPosition();
            CharacterConfig characterConfig = dialog.character;
            GameObject speaker;
            if (dialog.character == this.playerCharacterConfig)
            {
                speaker = this.playerGameObject;
            }
            else
            {
                speaker = this.globalViewModel.quests.cachedCharacters.GetCharacterObject(dialog.character);
            }

            Transform speakerTransform = speaker.transform;

            // Every bubble is parented to the romance spawn's parent, so that spawn must be set
            // before any romance conversation starts.
            dialogPosition.parent = this.romanceCharacterSpawnTransform.parent;
            DirectionEnum direction = DirectionEnum.Right;
            if (characterConfig == this.playerCharacterConfig)
            {
                direction = DirectionEnum.Left;
                dialogPosition.pointerRight = false;
            }
            else
            {
                dialogPosition.pointerRight = true;
            }
            // Raises the anchor 240 units above the speaker. For example, a speaker at (100, 50,
            // 0) gives (100, 290, 0).
            Vector3 additionalDialogPosition = new Vector3(speakerTransform.position.x, speakerTransform.position.y + 240, speakerTransform.position.z);
            dialogPosition.position = this.dialogVisualUtility.GetDialogPosition(
                                                            speaker: speakerTransform,
                                                            useScale: false,
                                                            crop: false,
                                                            direction: direction,
                                                            additionalDialogPosition: additionalDialogPosition);

            return dialogPosition;
        }

        /// <summary>
        /// The check runs as a coroutine, and the conversation continues only when its callback
        /// reports that no resources are needed.
        /// </summary>
        private void CheckForResourceEventHandler(DialogBase dialog, GameResource[] gameResources, bool showDialogResources)
        {
            CoroutineExecutor.StartCoroutine(this.dialogVisualUtility.CheckForResourceCoroutine(dialog: dialog,
                                                                                                gameResources: gameResources,
                                                                                                resUtils: resUtils,
                                                                                                gameResourceModel: gameResourceModel,
                                                                                                popUpManager: popUpManager,
                                                                                                callback: resourcesNeeded =>
                                                                                                {
                                                                                                    // When resources are needed, this handler never
                                                                                                    // continues the conversation.
                                                                                                    if (!resourcesNeeded)
                                                                                                    {
                                                                                                        conversationManager.ContinueConversation(dialog, showDialogResources);
                                                                                                    }
                                                                                                }));
        }

        /// <summary>
        /// Level 1 or higher counts as a relationship. Below level 1 the points decide: level 0
        /// with 5 points gives true, and level 0 with 0 points gives false.
        /// </summary>
        private bool HasRelationship(CharacterConfig character, IGameResourceModel gameResourceModel)
        {
            int relationshipLevel = GetRelationshipLevel(character: character, gameResourceModel: gameResourceModel);
            if (relationshipLevel < 1)
            {
                int relationshipPoints = GetRelationshipPoints(character: character, gameResourceModel: gameResourceModel);
                if (relationshipPoints > 0)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the dateConversation of the first collection; the character and model arguments
        /// are not read.
        /// </summary>
        private Conversation GetCurrentLocationConversation(CharacterConfig character, RomanceDateConversation romanceConversation, CharactersModel charactersModel)
        {
            return romanceConversation.dateConversationCollections
                .First().dateConversation;
        }

        /// <summary>
        /// Returns the callToDateConversation of the first collection; the character and model
        /// arguments are not read.
        /// </summary>
        private Conversation GetCurrentPhoneConversation(CharacterConfig character, RomanceDateConversation romanceConversation, CharactersModel charactersModel)
        {
            return romanceConversation.dateConversationCollections
                .First().callToDateConversation;
        }

        /// <summary>
        /// Dates in FinishDate state take priority over those in StartDate state. Within each
        /// state, the first match in config order wins.
        /// </summary>
        private CharacterConfig GetRomanceDateInThisLocation(LocationConfig location, RomanceCharacterConfig[] romanceCharacterConfigs, CharactersModel charactersModel)
        {
            CharacterConfig character = GetRomanceDateInThisLocation(location, romanceCharacterConfigs, charactersModel, RomanceDateConversationState.FinishDate);
            if (character == null)
            {
                character = GetRomanceDateInThisLocation(location, romanceCharacterConfigs, charactersModel, RomanceDateConversationState.StartDate);
            }

            return character;
        }

        /// <summary>
        /// Returns the first character with a date conversation at this location in the given
        /// state. Location configs are compared by reference.
        /// </summary>
        private CharacterConfig GetRomanceDateInThisLocation(LocationConfig location, RomanceCharacterConfig[] romanceCharacterConfigs, CharactersModel charactersModel, RomanceDateConversationState state)
        {
            foreach (RomanceCharacterConfig RomanceCharacterConfig in romanceCharacterConfigs)
            {
                foreach (RomanceLevel romanceLevel in RomanceCharacterConfig.romanceLevels)
                {
                    foreach (RomanceDateConversation romanceConversation in romanceLevel.romanceDateConversations)
                    {
                        if (romanceConversation.location == location)
                        {
                            RomanceDateConversationState romanceState = charactersModel.GetRomanceConversationState(RomanceCharacterConfig.character.id, romanceConversation.id);
                            if (romanceState == state)
                            {
                                return RomanceCharacterConfig.character;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds weights from the location's romance characters that are not in cooldown and draws
        /// one with RandomElementByWeight. It returns null when the list is null or empty, or when
        /// every character is in cooldown.
        /// </summary>
        private CharacterConfig GetRomanceIntroOrChatCharacterInThisLocation(LocationConfig location, IGameResourceModel gameResourceModel)
        {
            CharacterConfig character = null;
            CharacterConfig[] characters = location.romanceCharacters;
            if (characters != null)
            {
                // Each character must appear at most once in romanceCharacters, because
                // Dictionary.Add throws on a repeated key.
                Dictionary<CharacterConfig, float> pairs = new Dictionary<CharacterConfig, float>();

                int charactersLength = characters.Length;
                if (charactersLength > 0)
                {
                    for (int characterIndex = 0; characterIndex < charactersLength; characterIndex++)
                    {
                        CharacterConfig randomCharacter = characters[characterIndex];
                        bool inCooldown = CharacterInCoolDown(timeProvider: this.timeProvider, charactersModel: this.charactersModel, character: randomCharacter);
                        if (inCooldown == false)
                        {
                            if (HasRelationship(character: randomCharacter, gameResourceModel: gameResourceModel))
                            {
                                // A character with a relationship carries weight 0.1 and one
                                // without carries 0.25, so intro candidates are weighted above
                                // chat candidates.
                                pairs.Add(randomCharacter, 0.1f);
                            }
                            else
                            {
                                pairs.Add(randomCharacter, 0.25f);
                            }
                        }
                    }

                    if (pairs.Count > 0)
                    {
                        character = pairs.RandomElementByWeight(x => x.Value).Key;
                    }
                }
            }

            return character;
        }

        /// <summary>
        /// Keeps config order and returns an empty array when every character is in cooldown.
        /// </summary>
        private CharacterConfig[] GetCharactersInNotInCooldown(ITimeProvider timeProvider, CharactersModel charactersModel, RomanceCharacterConfig[] romanceCharacterConfigs)
        {
            List<CharacterConfig> characters = new List<CharacterConfig>();
            foreach (RomanceCharacterConfig config in romanceCharacterConfigs)
            {
                bool inCooldown = CharacterInCoolDown(timeProvider: timeProvider, charactersModel: charactersModel, character: config.character);
                if (inCooldown == false)
                {
                    characters.Add(config.character);
                }
            }

            return characters.ToArray();
        }

        /// <summary>
        /// The cooldown lasts while the current timestamp is at or below the stored one. With a
        /// stored value of 1000, time 1000 is still in cooldown and time 1001 is not.
        /// </summary>
        private bool CharacterInCoolDown(ITimeProvider timeProvider, CharactersModel charactersModel, CharacterConfig character)
        {
            int curTimeStamp = timeProvider.Timestamp;
            int characterTimeStamp = charactersModel.GetRomanceCoolDownTimeStamp(character.id);
            if (curTimeStamp > characterTimeStamp)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The level is the current value of the character's relationShipLevel resource;
        /// GetCurrentDateConversation uses it as an array index.
        /// </summary>
        private int GetRelationshipLevel(CharacterConfig character, IGameResourceModel gameResourceModel)
        {
            return gameResourceModel.GetCurrentValue(character.relationShipLevel.id);
        }

        /// <summary>
        /// Reads the current value of the character's relationShipPoints resource; only
        /// HasRelationship uses it.
        /// </summary>
        private int GetRelationshipPoints(CharacterConfig character, IGameResourceModel gameResourceModel)
        {
            return gameResourceModel.GetCurrentValue(character.relationShipPoints.id);
        }

        /// <summary>
        /// The button is instantiated under the character's DialogPos child so it starts at that
        /// point, and is then moved under the romance spawn transform.
        /// </summary>
        public IRomanceDialogButtonView CreateRomanceDialogButton(GameObject characterGameObject, IResourceManager resManager)
        {
            // Transform.FindChild looks only at direct children, so DialogPos must sit directly
            // under the character's root object.
            Transform dialogPos = characterGameObject.transform.FindChild("DialogPos");
            IRomanceDialogButtonView romanceDialogButtonView = resManager.LoadAndInstantiate<IRomanceDialogButtonView>(dialogPos, false);
            romanceDialogButtonView.Init();
            // SetParent with one argument keeps the world position, so the button stays where
            // DialogPos put it while taking the spawn transform as its parent.
            romanceDialogButtonView.transform.SetParent(this.romanceCharacterSpawnTransform);

            return romanceDialogButtonView;
        }
    }
}
