/*
 * Runs a dialog conversation from its start dialog to its end. It picks a phone or world-space
 * character view, types each dialog's localized text into that view, builds option buttons and
 * advances on clicks. StartConversation stores per-conversation settings and starts
 * ShowConversation, which fills the first dialog through SetDialogData and positions it. Clicks go
 * through HandleDialogClosed to ContinueConversationCoroutine, which picks the next dialog, may
 * show a custom popup or run a location transition, and records accept or finish state in
 * StepDialog until the last dialog ends the conversation. Init and HandleSceneLoaded must run
 * first, since they start the one typing coroutine and create the views it writes to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.Unity;
using Hollywood.Configs;
using Hollywood.Views.DialogSystemViews;
using FenbeVex.Audio;
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Core.Utilities;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Enums;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Events;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;
using Random = UnityEngine.Random;

namespace FenbeVex.DialogEngine
{
    public class ConversationManager : ISingleton, Injectable, IManager
    {
        #region FIELDS

        /// <summary>
        /// Vertical offset added to a dialog's position in ContinueSetDialogPositionCoroutiune when
        /// the dialog has more than two outputs.
        /// </summary>
        private const int DialogItemSize = 50;

        #region InjectedServices

        [Inject] private ITrackingUtilities trackUtil;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private ICheckpointModel checkpointModel;
        [Inject] private IResourceUtils resourceUtil;
        [Inject] private ILogger logger;
        [Inject] private PopUpManager popUpManager;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private ILocalizationManager l10n;
        [Inject] private ICameraManager cameraManager;
        [Inject] private IScenesManager sceneManager;
        [Inject] private GlobalViewModel viewModel;
        [Inject] private GameConfig gameConfig;
        [Inject] private ICharacterCollectionConfig charactersConfig;
        [Inject] private IGameController gameController;
        [Inject] private AudioController audioController;
        [Inject] private GameUIPanelView gameUIPanel;
        [Inject] private IEventManager eventManager;
        [Inject] private LocationModel locationModel;
        [Inject] private Config config;
        #endregion

        /// <summary>
        /// Phone and character views are created once, on the first HandleSceneLoaded call, and one
        /// of them becomes viewModel.ActiveConversationView for each conversation.
        /// </summary>
        private IPhoneConversationView phoneConversatonView;

        private ICharacterConversationView characterConversatonView;

        private IPhoneView phoneView;

        /// <summary>
        /// Conversation currently running; ContinueConversationCoroutine ignores dialogs whose
        /// paretConversation is any other conversation.
        /// </summary>
        private Conversation myConversation;

        /// <summary>
        /// Raised by Hide, so listeners hear about every end of a conversation, including
        /// ResetAndHide called from outside.
        /// </summary>
        public event Action hideEvent;

        public event Action showEvent;

        public Dialog currentDialog { get; set; }

        /// <summary>
        /// Set by StepDialog when a stepped dialog has the AcceptQuest type; cleared by
        /// StartConversation and ResetAccepted.
        /// </summary>
        public bool accepted { get; protected set; }

        /// <summary>
        /// Set by StepDialog for a Finish dialog and cleared only when a new conversation starts.
        /// </summary>
        public bool finished { get; protected set; }

        public DialogBase.DialogOptionTypeNumber dialogOptionTypeNumber { get; protected set; }

        /// <summary>
        /// Set from the dialog being stepped when it carries a transition, and cleared by
        /// ResetTransition when the conversation ends or restarts.
        /// </summary>
        public LocationTransitionConfig locationTransition { get; private set; }

        /// <summary>
        /// Guards the one-time creation of the conversation views in HandleSceneLoaded.
        /// </summary>
        private bool uiSceneLoaded;

        private bool rootDialogShowed;

        /// <summary>
        /// Copied from GameConfig in Init; when true, every conversation uses the phone view
        /// whatever its own type.
        /// </summary>
        private bool forceDialogsToPhoneType;

        /// <summary>
        /// Option buttons built by the last SetDialogData call; ContinueConversationCoroutine
        /// clears their click actions so a second click can't advance twice, and Hide drops the
        /// array.
        /// </summary>
        private DialogOptionView[] buttons;

        /// <summary>
        /// Handshake with the AssignText coroutine: newTextToBeAssigned asks it to start typing
        /// activeConversationText, newTextAssigned marks typing as done so a click may close the
        /// dialog, and completeTextAssignmentInstantly makes it skip to the full text.
        /// </summary>
        private bool newTextToBeAssigned;
        private bool newTextAssigned;
        private bool completeTextAssignmentInstantly;
        private string activeConversationText = string.Empty;

        /// <summary>
        /// Transactions from chosen options in the current conversation, in the order they were
        /// added; replaced by a new list on reset, never set to null.
        /// </summary>
        private List<GameResourceTransaction> pendingTransactions;

        /// <summary>
        /// True while the loaded scene is the poker scene; switches the pointer style in
        /// ContinueSetDialogPositionCoroutiune.
        /// </summary>
        private bool pokerScene;

        public event Action<DialogBase, GameResource[], bool> checkForResourceEvent;

        public event Action<Dialog, bool, bool> getDialogPositionevent;

        private CharacterConfig playercharacterConfig;

        /// <summary>
        /// Marks that the view was hidden because of Decoration mode, so HandlerOnSceneModeChanged
        /// shows it again when Normal mode returns.
        /// </summary>
        private bool sceneModeDeactivateConversation = false;
        private bool detailedTrackingConversations;
        /// <summary>
        /// Set filled from the conversation at start; DispatchAnimationEventsCoroutine removes
        /// posed characters from this same set, so removals last until the next StartConversation.
        /// </summary>
        private HashSet<CharacterConfig> allCharacters;
        /// <summary>
        /// Maps each shown option to its button so UpdateDialogOptionRequiredResources can fill in
        /// resource costs; rebuilt by each SetDialogData call.
        /// </summary>
        private Dictionary<DialogOption, DialogOptionView> dialogOptionToViews;

        /// <summary>
        /// Optional per-conversation overrides: textKeys swaps a dialog's text key for another key,
        /// constants supply values for "{Key}" placeholders and character-name swaps, and
        /// dialogOptionsTypeNumberToHide lists option type numbers left out of the buttons.
        /// </summary>
        private Dictionary<string, string> textKeys;
        private Action<CharacterConfig, string> customAnimationPlayer;
        private IList<KeyValuePair<string, string>> constants;
        /// <summary>
        /// When set, the phone view shows this character's image instead of the speaking
        /// character's.
        /// </summary>
        private CharacterConfig phoneCharacter;
        private IList<int> dialogOptionsTypeNumberToHide;

        public IPhoneView PhoneView => phoneView;

        public IList<GameResourceTransaction> GetPendingTransactions => pendingTransactions;

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Starts the endless AssignText coroutine at one character per step; calling Init twice
        /// would start a second typing loop writing to the same view.
        /// </summary>
        public void Init()
        {
            resourceUtil.ResetPendingTransactions();
            ResetPendingTransactions();

            forceDialogsToPhoneType = gameConfig.forceDialogsToPhoneType;

            CoroutineExecutor.StartCoroutine(AssignText(speed: 1));

            playercharacterConfig = charactersConfig.PlayerCharacterConfig;
            // Paired with Uninit, which removes this handler again.
            sceneManager.OnSceneModeChanged += HandlerOnSceneModeChanged;
        }

        public void Uninit()
        {
            sceneManager.OnSceneModeChanged -= HandlerOnSceneModeChanged;
        }

        public void Ring(Conversation conversation, CharacterConfig character = null)
        {
            phoneView.Ring(conversation, character);
        }

        /// <summary>
        /// Called on every scene load: the views are created only on the first call, but pokerScene
        /// is recomputed each time.
        /// </summary>
        public void HandleSceneLoaded(string sceneName)
        {
            if (uiSceneLoaded == false)
            {
                uiSceneLoaded = true;

                // world conversation
                var worldUICanvas = ((Component)this.Resolve<WorldUICanvasView>()).transform;
                characterConversatonView = widgetManager.ShowByInterface<ICharacterConversationView>(((Component)worldUICanvas).transform, false, false, false, false);

                // phone conversation
                phoneConversatonView = widgetManager.ShowByInterface<IPhoneConversationView>(((Component)gameUIPanel).transform, false, false, false, false);
                phoneView = widgetManager.ShowByInterface<IPhoneView>(((Component)gameUIPanel).transform, false, true, false, false);
            }

            pokerScene = sceneName == SceneName.PokerScene.ToString();
        }

        public void ResetAndHide()
        {
            Hide();
            ResetTransition();
        }

        public void ResetAccepted()
        {
            accepted = false;
        }

        /// <summary>
        /// Optional arguments left as null turn their feature off: no phone character override, no
        /// placeholder constants, no text-key overrides, the default animation event, and no hidden
        /// option types.
        /// </summary>
        public void StartConversation(Conversation conversation, Dialog startDialog, bool transition, bool detailedTrackingConversations, bool showDialogResources,  Action<DialogBase, GameResource[], bool> checkForResourceEvent, Action<Dialog, bool, bool> getDialogPositionEvent,
                                      CharacterConfig phoneCharacter = null, IList<KeyValuePair<string, string>> constants = null, Dictionary<string, string> textKeys = null, Action<CharacterConfig, string> customAnimationPlayer = null, IList<int> dialogOptionsTypeNumberToHide = null)
        {
            this.phoneCharacter = phoneCharacter;
            this.constants = constants;
            this.textKeys = textKeys;
            this.customAnimationPlayer = customAnimationPlayer;
            this.dialogOptionsTypeNumberToHide = dialogOptionsTypeNumberToHide;

            // showEvent is raised before any state is reset, so its listeners still see the
            // accepted and finished values of the previous conversation.
            this.showEvent.Dispatch();
            currentDialog = startDialog;
            this.getDialogPositionevent = getDialogPositionEvent;
            this.checkForResourceEvent = checkForResourceEvent;
            this.detailedTrackingConversations = detailedTrackingConversations;

            allCharacters = conversation.GetAllCharacters();

            accepted = false;
            finished = false;
            dialogOptionTypeNumber = DialogBase.DialogOptionTypeNumber.Zero;

            // ResetTransition also clears currentDialog, so currentDialog is null from here until
            // ContinueConversationCoroutine assigns a next dialog.
            ResetTransition();

            myConversation = conversation;
            resourceUtil.ResetPendingTransactions();
            ResetPendingTransactions();

            // Example: with forceDialogsToPhoneType false, a Character-type conversation gets the
            // world-space character view and a Phone-type one the phone view.
            var fromPhone = forceDialogsToPhoneType || conversation.type == ConversationTypeEnum.Phone;
            if (fromPhone == true)
            {
                viewModel.ActiveConversationView = phoneConversatonView;
                viewModel.ActiveConversationView.ConversationType = ConversationTypeEnum.Phone;
            }
            else
            {
                viewModel.ActiveConversationView = characterConversatonView;
                viewModel.ActiveConversationView.ConversationType = ConversationTypeEnum.Character;
            }

            viewModel.quests.SetConversationShow(true, conversation.type);

            // hideEvent is passed as it is at this moment, though ShowConversation does not read
            // that argument.
            CoroutineExecutor.StartCoroutine(ShowConversation(conversation, startDialog, transition, showDialogResources, fromPhone, this.hideEvent));
        }

        public void ResetPendingTransactions()
        {
            pendingTransactions = new List<GameResourceTransaction>();
        }

        /// <summary>
        /// Rebuilds the current dialog's text and buttons, then positions it as after a scene
        /// change, which turns off the camera distance check in
        /// ContinueSetDialogPositionCoroutiune.
        /// </summary>
        public void RefreshCurrentDialog(bool showDialogResources)
        {
            SetDialogData(currentDialog, showDialogResources);
            CoroutineExecutor.StartCoroutine(SetDialogPositionCoroutiune(currentDialog, false, true));
        }

        public void ContinueConversation(DialogBase dialog, bool showDialogResources)
        {
            CoroutineExecutor.StartCoroutine(ContinueConversationCoroutine(dialog, showDialogResources));
        }

        /// <summary>
        /// Public way back into positioning after getDialogPositionevent listeners have worked out
        /// where the dialog belongs.
        /// </summary>
        public void ContinueSetDialogPosition(DialogPosition dialogPosition, Dialog dialog, bool transition = false, bool sceneChanged = false)
        {
            CoroutineExecutor.StartCoroutine(ContinueSetDialogPositionCoroutiune(dialogPosition, dialog, transition, sceneChanged));
        }
        #endregion

        #region DialogRegion

        private IEnumerator ContinueConversationCoroutine(DialogBase dialog, bool showDialogResources)
        {
            // Disarms all current option buttons first, so clicks during popups or transitions
            // can't start a second advance.
            buttons.ForEach(x => x.clickAction = null);

            if (this.myConversation != null && this.myConversation == dialog.paretConversation)
            {
                // A custom popup hides the conversation view while it is open and waits until the
                // popup window is no longer active; its tag is then written as a checkpoint so
                // CanShowCustomPopup won't allow it again.
                if (CanShowCustomPopup(dialog))
                {
                    var activeConversationViewActive = this.viewModel.ActiveConversationView.Active;
                    // Hides Quest UI
                    if (activeConversationViewActive)
                    {
                        this.viewModel.ActiveConversationView.Hide();
                    }

                    IPopUpView popUpDialog = popUpManager.Show(dialog.customPopUp);
                    PropertyValue[] dialogOptions = dialog.customPopUpValues;
                    if (dialogOptions != null)
                    {
                        popUpDialog.SetProperties(dialogOptions);
                    }

                    yield return new UntilUIWindowActive(popUpDialog);

                    UpdateCheckpoint(dialog.popupTag);

                    // Resources are recorded here only when the popup reports it was completed.
                    if (popUpDialog.completed)
                    {
                        AddSelectedDialogOption(dialog, showDialogResources);
                    }

                    if (activeConversationViewActive)
                    {
                        this.viewModel.ActiveConversationView.Show();
                    }
                }

                var endConversation = false;

                if (dialog.locationTransition != null)
                {
                    locationTransition = dialog.locationTransition;

                    // currentDialog is set to the next dialog before the transition because
                    // ExecuteLocationTransition reads its conversation from currentDialog.
                    this.currentDialog = GetNextDialog(dialog);
                    var lastDialog = (this.currentDialog == null);

                    // On the last dialog, StepDialog ends the conversation before the scene
                    // switch, so ResetTransition has already cleared currentDialog and the switch
                    // is made without a conversation; otherwise the step waits until the new scene
                    // is open.
                    if (lastDialog == true)
                    {
                        StepDialog(dialog, lastDialog);
                    }

                    yield return CoroutineExecutor.StartCoroutine(ExecuteLocationTransition(dialog.locationTransition)).coroutine;

                    if (lastDialog == false)
                    {
                        StepDialog(dialog, lastDialog);
                    }
                }
                else
                {
                    // Only the first output is followed, and only when it is a Dialog; when it is
                    // an option or there are no outputs, the conversation ends after this step.
                    var next = GetNextDialog(dialog);
                    if (next != null)
                    {
                        this.currentDialog = next;
                        SetDialogData(next, showDialogResources);
                        // Positioning runs as its own coroutine, so StepDialog below runs right
                        // away without waiting for the camera or the view.
                        CoroutineExecutor.StartCoroutine(SetDialogPositionCoroutiune(next));
                    }
                    else
                    {
                        endConversation = true;
                    }

                    if ((dialog as DialogOption) != null)
                    {
                        AddSelectedDialogOption(dialog as DialogOption, showDialogResources);
                    }

                    StepDialog(dialog, endConversation);
                }
            }
        }

        /// <summary>
        /// Writes the checkpoint with value 1 only if it does not already exist; an empty or null
        /// tag writes nothing.
        /// </summary>
        private void UpdateCheckpoint(string popupTag)
        {
            if (!string.IsNullOrEmpty(popupTag))
            {
                // Check if checkpoint exists
                if (!this.checkpointModel.HasCheckpoint(popupTag))
                {
                    // Update checkpoint
                    var command = new UpdateCheckpointCommand(popupTag, 1);
                    command.Inject();
                    commandExecutor.Execute(command);
                }
            }
        }

        /// <summary>
        /// A transition without a location reloads the current location's scene, since reload is
        /// set and the location falls back to the one in locationModel.
        /// </summary>
        private System.Collections.IEnumerator ExecuteLocationTransition(LocationTransitionConfig locationTransition)
        {
            var location = locationTransition.location;

            if (location == null)
            {
                location = config.Locations.GetLocationConfig(locationModel.CurrentLocationId);
            }

            // Transition
            var parentConversation = currentDialog != null ? currentDialog.paretConversation : null;
            // fromTransition and conversation tell the scene switch that it was caused by this
            // conversation; the caller waits for OpenScene to finish before going on.
            var sceneEvent = new SceneSwitchParams(SceneSwitchType.TransitionInduced)
            {
                sceneName = location.SceneName,
                door = locationTransition.cameraStartLocation,
                message = l10n.Get(locationTransition.message),
                prefab = locationTransition.prefab,
                loadingTime = locationTransition.time,
                fromTransition = true,
                conversation = parentConversation,
                reload = true
            };
            yield return CoroutineExecutor.StartCoroutine(gameController.OpenScene(sceneEvent)).coroutine;
        }

        /// <summary>
        /// Records accepted or finished from the dialog's type, always copies its option type
        /// number, and when endConversation is true tracks the end and hides everything.
        /// </summary>
        private void StepDialog(DialogBase dialog, bool endConversation)
        {
            // Only None, AcceptQuest and Finish are accepted. TurnDownQuest, TurnDownQuestForever
            // and any other value throw.
            switch (dialog.dialogOptionType)
            {
                case DialogBase.DialogOptionType.None:
                    break;
                case DialogBase.DialogOptionType.AcceptQuest:
                    accepted = true;
                    break;
                case DialogBase.DialogOptionType.Finish:
                    finished = true;
                    break;
                case DialogBase.DialogOptionType.TurnDownQuest:
                case DialogBase.DialogOptionType.TurnDownQuestForever:
                default:
                    throw new Exception(dialog.dialogOptionType + " not supported");
            }
            dialogOptionTypeNumber = dialog.dialogOptionTypeNumber;

            if (endConversation == true)
            {
                TrackDialog("EndDialog", dialog.name);

                EndConversation();
            }
        }

        /// <summary>
        /// Phone dialogs are laid out here at once; every other view type hands positioning to
        /// getDialogPositionevent and does not call Show here.
        /// </summary>
        private IEnumerator SetDialogPositionCoroutiune(Dialog dialog, bool transition = false, bool sceneChanged = false)
        {
            if (dialog == null)
            {
                yield break;
            }

            if (this.viewModel.ActiveConversationView is PhoneConversationView)
            {
                if (dialog.character != null)
                {
                    // A player line shows only the player image; a non-player line also shows the
                    // player image when it is the first dialog (no inputs) and then shows
                    // phoneCharacter or the speaker.
                    if (dialog.character.isPlayer == true)
                    {
                        phoneConversatonView.ShowPlayerCharacterImage(dialog, playercharacterConfig);
                    }
                    else
                    {
                        if (dialog.inputs.Count == 0)
                        {
                            phoneConversatonView.ShowPlayerCharacterImage(dialog, playercharacterConfig);
                        }

                        phoneConversatonView.SetPointer(dialog, false, TextAnchor.LowerRight, true);

                        var character = (phoneCharacter == null) ? dialog.character : phoneCharacter;

                        phoneConversatonView.ShowCharacterImage(character);
                    }

                    var characterName = GetCharacterName(dialog);

                    phoneConversatonView.SetName(characterName, true);
                }
                else
                {
                    logger.LogError("ConversationController",
                                    dialog.paretConversation + ": " +
                                    dialog.paretConversation.conversationQuestType + ": " +
                                    "Dialog doean't have speaking character. Please assign the speaking character in the dialog node.");
                }

                // A dialog with a special animation keeps its dialog view hidden for
                // specialAnimationTime seconds, then clears the flag that SetDialogData set on the
                // popup manager.
                if (dialog.specialAnimation == true)
                {
                    viewModel.ActiveConversationView.SetDialogViewActive(false);
                    yield return new WaitForSeconds(dialog.specialAnimationTime);
                    popUpManager.SpecialAnimation = false;
                }

                Show();
            }
            else
            {
                this.getDialogPositionevent.Dispatch(dialog, transition, sceneChanged);
            }
        }

        /// <summary>
        /// The vertical offset applies only to dialogs with more than two outputs: a position of
        /// (0, 200, 0) becomes (0, 250, 0).
        /// </summary>
        private IEnumerator ContinueSetDialogPositionCoroutiune(DialogPosition dialogPosition, Dialog dialog, bool transition = false, bool sceneChanged = false)
        {
            if (dialogPosition != null && dialog.outputs.Count > 2)
            {
                var pos = dialogPosition.position;
                dialogPosition.position = new Vector3(pos.x, pos.y + DialogItemSize, pos.z);
            }

            if (dialogPosition != null)
            {
                var isContext = (dialog.type == DialogTypeEnum.Context || dialog.type == DialogTypeEnum.BigContext);
                // The parent is saved before setting the pointer and name and put back afterwards,
                // so those calls can't leave the view under another parent.
                var prevParent = this.viewModel.ActiveConversationView.Parent;
                // The pointer anchor flips with the side the speaker is on; context dialogs then
                // override it with a pointer that is turned off.
                if (dialogPosition.pointerRight)
                {
                    this.viewModel.ActiveConversationView.SetPointer(dialog, false, TextAnchor.LowerLeft, true);
                }
                else
                {
                    this.viewModel.ActiveConversationView.SetPointer(dialog, true, TextAnchor.LowerRight, true);
                }

                var characterName = GetCharacterName(dialog);

                this.viewModel.ActiveConversationView.SetName(characterName, true);

                this.viewModel.ActiveConversationView.Parent = prevParent;
                this.viewModel.ActiveConversationView.Position = dialogPosition.position;

                Vector3 activeDialogButtonPos = dialogPosition.position;

                if (pokerScene == true)
                {
                    this.viewModel.ActiveConversationView.EnablePokerScenePointer(dialog);
                }
                else
                {
                    this.viewModel.ActiveConversationView.DisablePokerScenePointer();
                }

                this.viewModel.ActiveConversationView.SetOffset(new Vector2(0, this.viewModel.ActiveConversationView.InitOffsetPanelPos.y));

                if (isContext == true)
                {
                    this.viewModel.ActiveConversationView.SetPointer(dialog, false, TextAnchor.LowerLeft, false);
                }

                // Conversation hides in the beginning when it firsts starts showing
                this.viewModel.ActiveConversationView.Active = false;
                // The view stays inactive while the camera moves; the waits below run in order:
                // intro, camera tween, then Decoration mode.
                if (transition == false)
                {
                    bool checkForDistance = false;

                    // The camera distance check is used only for a dialog that follows another
                    // one, is not a context dialog, outside the poker scene, and not after a scene
                    // change.
                    if (sceneChanged == true)
                    {
                        checkForDistance = false;
                    }
                    else if (dialog.inputs.Count != 0 && isContext == false && this.viewModel.PokerScene == false)
                    {
                        checkForDistance = true;
                    }

                    while (this.viewModel.IsIntroPlaying == true)
                    {
                        yield return null;
                    }

                    TweenCameraTo(activeDialogButtonPos, checkForDistance);

                    while (viewModel.CameraIsMoving == true)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }

                    // Setting the flag here makes HandlerOnSceneModeChanged tween back and
                    // reactivate the view when Normal mode returns.
                    while (this.sceneManager.CurrentSceneMode == SceneMode.Decoration)
                    {
                        sceneModeDeactivateConversation = true;
                        yield return new WaitForSeconds(0.5f);
                    }
                }

                if (dialog.specialAnimation == true)
                {
                    yield return new WaitForSeconds(dialog.specialAnimationTime);
                    popUpManager.SpecialAnimation = false;
                }

                // Even with transition true, the view is only shown once viewModel allows
                // conversations again.
                while (this.viewModel.CanShowConversation == false)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                Show();
            }
            else if (transition == false)
            {
                string debugString = "activeDialogButton is null for: - {0} - {1} - {2}. Check the dialog speaking character and make sure it's not null and it's a character added to quest objects.";

                string debugMessage = string.Empty;
                if (this.myConversation != null)
                {
                    debugMessage = string.Format(debugString, this.myConversation.conversationName, this.myConversation.conversationName, dialog.name);
                }
                else
                {
                    debugMessage = "activeDialogButton is null and Quest is not present";
                }
                logger.LogWarning("ConversationController", debugMessage);
            }
        }

        /// <summary>
        /// Throws when the dialog or its character is missing; otherwise returns the localized
        /// character name, swapped for the value of the first constant whose key equals the whole
        /// name.
        /// </summary>
        private string GetCharacterName(Dialog dialog)
        {
            if (dialog == null)
            {
                throw new Exception("Dialog is null in " + this.myConversation.name);
            }
            if (dialog.character == null)
            {
                throw new Exception("Character is null in " + this.myConversation.name + " " + dialog.name);
            }
            var name = l10n[dialog.character.characterName];
            if (constants != null)
            {
                foreach (var constant in constants)
                {
                    if (name == constant.Key)
                    {
                        name = constant.Value;
                        break;
                    }
                }
            }
            return name;
        }

        private void TweenCameraTo(Vector3 to, bool checkForDistance)
        {
            cameraManager.TweenCameraTo(to, checkForDistance);
        }

        /// <summary>
        /// Entering Decoration hides an active conversation and marks it; returning to Normal shows
        /// it again only if that mark is set, after tweening the camera back to the view without
        /// the distance check.
        /// </summary>
        private void HandlerOnSceneModeChanged(SceneMode sceneMode)
        {
            if (viewModel.ActiveConversationView == null)
            {
                return;
            }
            if (sceneMode == SceneMode.Decoration)
            {
                if (viewModel.ActiveConversationView.Active == true)
                {
                    viewModel.ActiveConversationView.Active = false;
                    sceneModeDeactivateConversation = true;
                }
            }
            else if (sceneMode == SceneMode.Normal && sceneModeDeactivateConversation == true)
            {
                TweenCameraTo(viewModel.ActiveConversationView.Position, false);
                viewModel.ActiveConversationView.Active = true;
                sceneModeDeactivateConversation = false;
            }
        }

        /// <summary>
        /// Clears both the transition and currentDialog; ResetAndHide calls this after Hide because
        /// Hide still reads currentDialog.
        /// </summary>
        private void ResetTransition()
        {
            locationTransition = null;

            currentDialog = null;
        }

        private void EndConversation()
        {
            ResetAndHide();
        }

        private void TrackDialog(string prefix, string name)
        {
            if (detailedTrackingConversations)
            {
                trackUtil.TrackConversationDetailed(prefix + " - " + name);
            }
        }

        /// <summary>
        /// Waits for conversations to be allowed unless an intro is playing, in which case it
        /// starts at once and the intro wait happens later during positioning.
        /// </summary>
        IEnumerator ShowConversation(Conversation conversation, Dialog startDialog, bool transition, bool showDialogResources, bool fromPhone, Action hideEvent)
        {
            if (viewModel.IsIntroPlaying == false)
            {
                while (viewModel.CanShowConversation == false)
                {
                    yield return new WaitForSeconds(0.5f);
                }
            }

            viewModel.ActiveConversationView.StartConversation();

            if (fromPhone == true)
            {
                // Without an explicit phoneCharacter, the phone shows the first dialog in the
                // conversation whose speaker isn't the player; if there is none, no image is set
                // here.
                if (phoneCharacter != null)
                {
                    phoneConversatonView.ShowCharacterImage(phoneCharacter);
                }
                else
                {
                    var anyNonPlayerDialog = conversation.dialogs.Find(x => x.character != null && !x.character.isPlayer);
                    if (anyNonPlayerDialog != null)
                    {
                        phoneConversatonView.ShowCharacterImage(anyNonPlayerDialog.character);
                    }
                }
            }

            SetDialogData(startDialog, showDialogResources);
            TrackDialog("StartDialog", startDialog.name);

            CoroutineExecutor.StartCoroutine(SetDialogPositionCoroutiune(startDialog, transition, false));
        }

        /// <summary>
        /// Required and rewarded transactions are appended to the running list, and only the ones
        /// appended by this call are passed to resourceUtil.
        /// </summary>
        private void AddSelectedDialogOption(DialogBase dialog, bool showDialogResources)
        {
            // With showDialogResources false nothing is recorded, so no costs or rewards are
            // collected for the choice.
            if (showDialogResources == true)
            {
                var alreadyPending = pendingTransactions.Count;
                if (dialog.gameResourcesRequired != null && dialog.gameResourcesRequired.Count > 0)
                {
                    pendingTransactions.AddRange(dialog.gameResourcesRequired);
                }

                if (dialog.gameResourceRewards != null && dialog.gameResourceRewards.Count > 0)
                {
                    pendingTransactions.AddRange(dialog.gameResourceRewards);
                }

                if (pendingTransactions != null && pendingTransactions.Count > 0)
                {
                    resourceUtil.AddPendingTransaction(pendingTransactions.GetRange(alreadyPending, pendingTransactions.Count - alreadyPending));
                }
            }
        }

        /// <summary>
        /// Returns null when nothing is pending.
        /// </summary>
        public GameResourceTransaction GetFirstPendingTransaction()
        {
            if (pendingTransactions != null && pendingTransactions.Count > 0)
            {
                return pendingTransactions.First();
            }

            return null;
        }

        /// <summary>
        /// Hands the whole running list back to resourceUtil for removal and starts a new, empty
        /// list.
        /// </summary>
        public void GiveBackPendingTransactions()
        {
            resourceUtil.RemovePendingTransaction(pendingTransactions);
            ResetPendingTransactions();
        }
        #endregion

        #region ShowConversationRegion

        /// <summary>
        /// An option click with resources shown does not advance here; it sends the option and its
        /// resource amounts to checkForResourceEvent and leaves continuing to that listener.
        /// </summary>
        private void HandleDialogClosed(DialogBase dialog, bool showDialogResources)
        {
            if ((dialog as DialogOption) != null && showDialogResources != false)
            {
                // Required and reward entries both become GameResource items with their minValue
                // as amount; entries without a resource are skipped.
                var totalResource = new List<GameResource>();

                foreach (GameResourceTransaction resource in ((DialogOption)dialog).gameResourcesRequired)
                {
                    if (resource.resource != null)
                    {
                        var requiredResource = new GameResource();

                        requiredResource.resource = resource.resource;
                        requiredResource.amount = resource.minValue;

                        totalResource.Add(requiredResource);
                    }
                }

                if (((DialogOption)dialog).gameResourceRewards != null)
                {
                    foreach (GameResourceTransaction resource in ((DialogOption)dialog).gameResourceRewards)
                    {
                        if (resource.resource != null)
                        {
                            var requiredResource = new GameResource();

                            requiredResource.resource = resource.resource;
                            requiredResource.amount = resource.minValue;

                            totalResource.Add(requiredResource);
                        }
                    }
                }

                this.checkForResourceEvent.Dispatch(((DialogOption)dialog), totalResource.ToArray(), showDialogResources);
            }
            else
            {
                // Any other click advances only when the dialog has no visible option buttons;
                // with buttons shown, the choice must come from a button.
                var dialogOptions = GetDialogOptionsToShow(dialog.outputs);
                if (dialogOptions.Count == 0)
                {
                    ContinueConversation(dialog, showDialogResources);
                }
            }
        }
        /// <summary>
        /// No popup without a customPopUp; with one but no tag it always shows; with a tag it shows
        /// only once, and only when every resource condition is met by the current amounts.
        /// </summary>
        private bool CanShowCustomPopup(DialogBase dialog)
        {
            if (dialog != null && dialog.customPopUp != null)
            {

                // check this is first time showing tutorial.
                if (!string.IsNullOrEmpty(dialog.popupTag))
                {
                    var notLocked = !this.checkpointModel.HasCheckpoint(dialog.popupTag);
                    var isValid = dialog.resourceConditionsToShow == null || !dialog.resourceConditionsToShow.Contains(x =>
                    {
                        int amount = this.resourceUtil.GetValue(x.resource);
                        return !x.ConditionMet(amount);
                    });

                    return notLocked && isValid;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Endless loop that checks once per frame for new text and types it into the active view,
        /// speed characters per step.
        /// </summary>
        private IEnumerator AssignText(int speed = 2)
        {
            for (int i = 0; ; i++)
            {
                if (newTextToBeAssigned == true)
                {
                    newTextToBeAssigned = false;
                    newTextAssigned = false;
                    // In fast-bot mode the typing loop is skipped and the full text is written at
                    // once.
                    completeTextAssignmentInstantly = viewModel.fastBot;
                    viewModel.ActiveConversationView.SetTransparent();
                    viewModel.ActiveConversationView.Text = activeConversationText;
                    // The full text is set while transparent for one frame before the content size
                    // fitter is turned off and the text cleared, so the view keeps the size of the
                    // full text while characters appear.
                    yield return new WaitForEndOfFrame();

                    viewModel.ActiveConversationView.ContentSizeFitterEnabled = false;
                    viewModel.ActiveConversationView.Text = string.Empty;
                    viewModel.ActiveConversationView.ResetColor();

                    var textToWrite = activeConversationText.ToCharArray();
                    var writeCursor = 0;
                    var sb = new StringBuilder();

                    viewModel.ActiveConversationView.Text = string.Empty;

                    // Stops early when a click asks for the full text or when new text is queued;
                    // queued text is picked up on the next pass of the outer loop.
                    while (writeCursor < textToWrite.Length && newTextToBeAssigned == false && completeTextAssignmentInstantly == false)
                    {
                        // Math.Min keeps the cursor inside the text: 5 characters at speed 2 show
                        // 2, 4, then 5.
                        writeCursor = Math.Min(writeCursor + speed, textToWrite.Length);

                        sb.Length = 0;
                        sb.Append(textToWrite, 0, writeCursor);
                        viewModel.ActiveConversationView.Text = sb.ToString();
                        // Each step waits 0.015 seconds, so a 100-character line at speed 1 takes
                        // about 1.5 seconds.
                        yield return new WaitForSeconds(60.0f / (10.0f * 400.0f)); // wpm/ (last_number * characters per minute)
                    }

                    // Only here is the text marked done, which lets the next click on the view
                    // close the dialog.
                    if (viewModel.ActiveConversationView != null)
                    {
                        viewModel.ActiveConversationView.ContentSizeFitterEnabled = true;

                        if (completeTextAssignmentInstantly == true)
                        {
                            viewModel.ActiveConversationView.Text = activeConversationText;
                        }

                        newTextAssigned = true;
                        completeTextAssignmentInstantly = false;
                        viewModel.ActiveConversationView.ShowClues();
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Prepares a dialog for display: music, click handling, localized text, view style, option
        /// buttons and character poses; the text itself is typed only after Show sets the typing
        /// flag.
        /// </summary>
        private void SetDialogData(Dialog dialog, bool showDialogResources)
        {
            if (dialog == null)
            {
                return;
            }

            if (dialog.specialAnimation == true)
            {
                popUpManager.SpecialAnimation = true;
            }

            if (dialog && dialog.musicClip)
            {
                audioController.PlayConversationMusic(dialog.musicClip, dialog.paretConversation.HasLocationTransition);
            }
            this.viewModel.ActiveConversationView.MyDialog = dialog;

            // First click while typing shows the full text; the click after typing is done clears
            // this action so a dialog closes only once.
            viewModel.ActiveConversationView.ClickAction = () =>
            {
                if (newTextAssigned == true)
                {
                    viewModel.ActiveConversationView.ClickAction = null;
                    HandleDialogClosed(dialog, showDialogResources);
                }
                else
                {
                    completeTextAssignmentInstantly = true;
                }
            };

            // Example: with the constant ("count", "3"), localized text "You have {count} cards"
            // becomes "You have 3 cards"; textKeys can first swap the dialog's key for another
            // one.
            var name = dialog.TextKey;
            string constantKey;
            if (this.textKeys != null && textKeys.TryGetValue(name, out constantKey) == true)
            {
                name = constantKey;
            }

            activeConversationText = l10n.Get(name);
            if (this.constants != null)
            {
                foreach (var constant in constants)
                {
                    string variable = "{" + constant.Key + "}";
                    activeConversationText = activeConversationText.Replace(variable, constant.Value);
                }
            }
            viewModel.ActiveConversationView.Text = "";

            switch (dialog.type)
            {
                case DialogTypeEnum.BigContext:
                    this.viewModel.ActiveConversationView.SetBigContext();
                    break;
                case DialogTypeEnum.Context:
                    this.viewModel.ActiveConversationView.SetContext();
                    break;
                case DialogTypeEnum.Internal:
                    this.viewModel.ActiveConversationView.SetInternal();
                    break;
                default:
                    this.viewModel.ActiveConversationView.SetDefault();
                    break;
            }

            DialogOption dialogOption = null;
            DialogOptionView dialogOptionView = null;

            List<DialogBase> dialogOptions = dialog.outputs;

            viewModel.ActiveConversationView.InitClues(dialog);
            this.viewModel.ActiveConversationView.OptionsPanel.RemoveChildren();

            var buttonsList = new List<DialogOptionView>();

            // Options that require resources are moved ahead of those that don't; List.Sort is not
            // stable, so order within each group may change.
            if (dialogOptions.Find(x => x.gameResourcesRequired != null && x.gameResourcesRequired.Count > 0))
            {
                dialogOptions.Sort((a, b) => (b.gameResourcesRequired != null && b.gameResourcesRequired.Count > 0).ToInt() - (a.gameResourcesRequired != null && a.gameResourcesRequired.Count > 0).ToInt());
            }
            // Buttons are built fresh each time, after the options panel was emptied above.
            dialogOptionToViews = new Dictionary<DialogOption, DialogOptionView>();

            var dialogOptionsToShow = GetDialogOptionsToShow(dialogOptions);
            for (int i = 0; i < dialogOptionsToShow.Count; ++i)
            {
                dialogOption = dialogOptionsToShow[i];

                dialogOptionView = widgetManager.Show<DialogOptionView>(viewModel.ActiveConversationView.OptionsPanel, false, false, false, false);
                dialogOptionView.dialogOption = dialogOption;
                dialogOptionView.gameObject.name = "DialogOptionView_OptionTypeNumber_" + (int)dialogOption.dialogOptionTypeNumber;
                // The copy gives each button's closure its own option instead of the loop
                // variable.
                var dialogOptionCopy = dialogOption;
                dialogOptionView.clickAction = () => { HandleDialogClosed(dialogOptionCopy, showDialogResources); };
                dialogOptionToViews.Add(dialogOption, dialogOptionView);
                buttonsList.Add(dialogOptionView);
            }

            UpdateDialogOptionRequiredResources(showDialogResources);

            buttons = buttonsList.ToArray();
            CoroutineExecutor.StartCoroutine(DispatchAnimationEventsCoroutine(dialog, allCharacters));
        }

        /// <summary>
        /// Keeps only DialogOption outputs not hidden by type number, and returns an empty list
        /// when just one would remain. Example: outputs [option type One, plain dialog, option type
        /// Two] with type 2 hidden leaves one option, so the result is empty and no buttons appear.
        /// </summary>
        IList<DialogOption> GetDialogOptionsToShow(IList<DialogBase> dialogOptions)
        {
            var result = new List<DialogOption>();
            if (dialogOptions == null)
            {
                return result;
            }
            for (int i = 0; i < dialogOptions.Count; ++i)
            {
                var dialogOption = dialogOptions[i] as DialogOption;
                if (dialogOption != null)
                {
                    int key = (int)dialogOption.dialogOptionTypeNumber;
                    if (dialogOptionsTypeNumberToHide != null && dialogOptionsTypeNumberToHide.Contains(key))
                    {
                        continue;
                    }
                    result.Add(dialogOption);
                }
            }
            if (result.Count == 1)
            {
                result.Clear();
            }
            return result;
        }

        /// <summary>
        /// Fills each button with the resource cost data of its option, or empty data when
        /// resources are hidden; the loop stops at the first null option or view.
        /// </summary>
        void UpdateDialogOptionRequiredResources(bool showDialogResources)
        {
            foreach (var pair in this.dialogOptionToViews)
            {
                DialogOption dialogOption = pair.Key;
                if (dialogOption == null) break;

                DialogOptionView dialogOptionView = pair.Value;
                if (dialogOptionView == null) break;

                if (showDialogResources == true)
                {
                    var resources = dialogOption.gameResourcesRequired;
                    var resourcesData = this.resourceUtil.GetRequiredResourceViewData(resources);
                    dialogOptionView.SetData(resourcesData);
                }
                else
                {
                    var emptyResourcesData = new List<RequiredResourceViewData>();
                    dialogOptionView.SetData(emptyResourcesData);
                }
            }
        }

        /// <summary>
        /// Plays each pose one per frame, using customAnimationPlayer when it is given, then sends
        /// a non-reset animation event to every character in the set that was not posed.
        /// </summary>
        private IEnumerator DispatchAnimationEventsCoroutine(Dialog dialog, HashSet<CharacterConfig> allCharacters)
        {
            if (dialog == null)
            {
                yield break;
            }

            foreach (var pos in dialog.characterPoses)
            {
                var character = pos.character;

                if (character == null)
                {
                    continue;
                }

                if (customAnimationPlayer == null)
                {
                    var characterAniamtionEvent = new CharacterAnimationEvent();
                    {
                        characterAniamtionEvent.character = character;
                        characterAniamtionEvent.anim = pos.anim;
                        characterAniamtionEvent.blend = pos.blend;
                    }
                    characterAniamtionEvent.Dispatch();
                }
                else
                {
                    customAnimationPlayer.Invoke(character, pos.anim);
                }

                allCharacters.Remove(character);

                yield return null;
            }

            foreach (var character in allCharacters)
            {
                var characterAniamtionEvent = new CharacterAnimationEvent()
                {
                    character = character,
                    reset = false
                };
                characterAniamtionEvent.Dispatch();
            }
        }

        /// <summary>
        /// Returns the first output when it is a Dialog, otherwise null; callers treat null as the
        /// end of the conversation.
        /// </summary>
        private Dialog GetNextDialog(DialogBase dialog)
        {
            Dialog result = null;
            if (dialog.outputs.Count > 0)
            {
                Dialog _currentDialog = dialog.outputs[0] as Dialog;
                if (_currentDialog != null)
                {
                    result = _currentDialog;
                }
            }
            return result;
        }

        /// <summary>
        /// Activates the dialog view, asks AssignText to type the prepared text and shows the view;
        /// nothing happens without an active view.
        /// </summary>
        private void Show()
        {
            if (viewModel.ActiveConversationView != null)
            {
                viewModel.ActiveConversationView.SetDialogViewActive(true);
                StartAssigningText();
                viewModel.ActiveConversationView.Show();
            }
        }

        private void StartAssigningText()
        {
            newTextToBeAssigned = true;
        }

        /// <summary>
        /// Clears the quest conversation state for the view's type, resets the camera only for the
        /// character view, raises hideEvent and drops the buttons.
        /// </summary>
        private void Hide()
        {
            if (this.viewModel.ActiveConversationView is CharacterConversationView)
            {
                this.viewModel.quests.SetConversationShow(false, ConversationTypeEnum.Character);
                this.cameraManager.ResetPosition();
            }
            else
            {
                this.viewModel.quests.SetConversationShow(false, ConversationTypeEnum.Phone);
            }

            viewModel.ActiveConversationView?.Hide();
            this.hideEvent.Dispatch();
            buttons = null;
            this.dialogOptionToViews = null;
            // The animation reset follows the conversation's keepAnimations only while
            // currentDialog is still set; otherwise the event goes out with its default reset
            // value.
            var characterAniamtionEvent = new CharacterAnimationEvent();
            {
                if (this.currentDialog != null)
                    characterAniamtionEvent.reset = !this.currentDialog.paretConversation.keepAnimations;
            }
            characterAniamtionEvent.Dispatch();
        }
        #endregion
    }
}
