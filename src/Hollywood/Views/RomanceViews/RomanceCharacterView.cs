/*
 * Fills a romance character detail panel from a RomanceCharacterViewData and turns its button
 * clicks into events that carry the character config id. SetData stores the data and runs a fixed
 * chain of Init steps in which later steps override visibility set by earlier ones: level and
 * trait controls are shown first, crisis state hides them, and breakup state hides them along with
 * the crisis panel. One injected timer counts down the remaining call time into timeText. Its
 * handlers are removed before each restart and again in Uninit, which OnDestroy also calls. The
 * mood area shows the old mood until UpdateMood swaps it for the new one.
 */
using System;
using Hollywood.Configs;
using Hollywood.Views.Relationship.RelationshipTab;
using Hollywood.Views.Rewards;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.ResourcesEngine;


namespace Hollywood.Views.RomanceViews
{
    public class RomanceCharacterView : UIView, IRomanceCharacterView
    {
        #region Public Fields

        /// <summary>
        /// Raised by the call button with viewData.Config.id.
        /// </summary>
        public event Action<string> callButtonEvent;
        
        /// <summary>
        /// Raised by the breakup button, not by the other buttons, with viewData.Config.id.
        /// </summary>
        public event Action<string> buttonClickEvent;
        
        public event Action<string> errandButtonEvent;
        
        /// <summary>
        /// Passes this view along with the id, so the listener can update the exact card that was
        /// clicked.
        /// </summary>
        public event Action<string, IRomanceCharacterView> reviveButtonEvent;

        #endregion

        #region Private Serialize Fields

        [Header("Character Info")]
        [SerializeField] private Image characterImage;

        [SerializeField] private StandardText characterNameLabel;

        [SerializeField] private StandardText descriptionText;

        [Header("Rewards")]
        [SerializeField] private GameObject rewardsPanel;

        [SerializeField] private RelationshipRewardsView rewardsView;

        [Header("Milestones")]
        [SerializeField] private StandardText nextMajorMilestoneText;

        /// <summary>
        /// Shows milestoneViewData.nextLevelMilestoneTitle, next to the major milestone title
        /// above.
        /// </summary>
        [SerializeField] private StandardText nextMajorMinorText;

        [SerializeField] private Transform milestonePanel;

        [SerializeField] private CharacterMilestoneView milestoneViewPrefab;

        [Header("Crisis")]
        [SerializeField] private Transform crisisPanel;

        [SerializeField] private CharacterCrisisView characterCrisisViewPrefab;

        [Header("Revive")]
        [SerializeField] private Transform revivePanel;

        [SerializeField] private ExtendedButton reviveButton;

        [SerializeField] private Image reviveImage;
        [SerializeField] private StandardText reviveAmountText;
        [SerializeField] private StandardText reviveInfoText;

        [Header("Speedup")]
        [SerializeField] private Transform callInfoHolder;
        /// <summary>
        /// Rewritten on every timer progress tick with the formatted seconds left.
        /// </summary>
        [SerializeField] private StandardText timeText;
        /// <summary>
        /// Shown together with callInfoHolder only while the countdown runs; SetTimerActive toggles
        /// both.
        /// </summary>
        [SerializeField] private StandardText speedupCostText;
        [SerializeField] private Image speedupImage;

        [Header("Toggles")]
        [SerializeField] private ToggleButton levelToggle;
        [SerializeField] private ToggleButton traitsToggle;
        
        [SerializeField] private GameObject levelPanel;

        /// <summary>
        /// Holds one RomanceTraitView per trait; traitsToggle drives its visibility.
        /// </summary>
        [SerializeField] private GameObject traintsPanel;

        [SerializeField] private RomanceTraitView romanceTraitViewPrefab;
        
        [Header("Button Panels")]
        [SerializeField] private GameObject buttonPanel;

        /// <summary>
        /// Shown when hasActiveDate is set; buttonPanel takes this slot when neither a date nor an
        /// errand is active.
        /// </summary>
        [SerializeField] private GameObject activeDataPanel;

        [SerializeField] private GameObject activeErrandPanel;
        
        [SerializeField] private ExtendedButton callButton;

        [SerializeField] private ExtendedButton breakupButton;

        [SerializeField] private ExtendedButton errandButton;
        
        [Header("Mood Panel")]
        [SerializeField] private Animator moodAnimator;
        [SerializeField] private StandardText moodText;
        [SerializeField] private Image moodImage;
        [SerializeField] private StandardText newMoodText;
        [SerializeField] private Image newMoodImage;

        #endregion

        #region Injected Properties

        /// <summary>
        /// Shared countdown: InitTimer subscribes to its progress and complete events, and
        /// StopTimer unsubscribes from them.
        /// </summary>
        [Inject] private ISimpleTimer timer;

        [Inject] private ITimeFormatter timeFormatter;

        #endregion

        #region Private Fields

        /// <summary>
        /// Kept after SetData so the click handlers read Config.id at click time and report the
        /// character currently shown.
        /// </summary>
        private RomanceCharacterViewData viewData;

        /// <summary>
        /// Reset by InitMood on every SetData, so UpdateMood can play once per data set.
        /// </summary>
        private bool isMoodUpdated;

        #endregion

        #region View lifecycle


        protected override void OnDestroy()
        {
            // Runs Uninit here so the timer handlers and button listeners are released even when
            // the view is destroyed without a separate Uninit.
            Uninit();
            base.OnDestroy();
        }

        public override void Uninit()
        {
            // timer is filled by injection; the null check lets Uninit run on a view whose
            // injected fields were never set.
            if (timer != null)
            {
                StopTimer();
            }
            
            callButton.onClick.RemoveAllListeners();
            reviveButton.onClick.RemoveAllListeners();
            breakupButton.onClick.RemoveAllListeners();
            errandButton.onClick.RemoveAllListeners();
            levelToggle.onValueChanged.RemoveAllListeners();
            traitsToggle.onValueChanged.RemoveAllListeners();
            
            base.Uninit();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Replaces the shown character; it can be called again on the same view because every Init
        /// step clears or resets what it fills.
        /// </summary>
        public void SetData(RomanceCharacterViewData viewData)
        {
            this.viewData = viewData;

            // Shown first so a normal character ends with these visible; InitCrisis and
            // InitBreakup hide them afterwards when needed.
            levelToggle.gameObject.SetActive(true);
            traitsToggle.gameObject.SetActive(true);
            levelPanel.gameObject.SetActive(true);
            
            // Goes first so the mood flag is reset before anything else.
            InitMood();
            InitCharacterInfo();
            InitLeftSidePanel();
            InitButtons();
            InitSpeedup();
            InitToggles();
            InitTimer();
            InitTraits();
            InitMilestones();
            // Crisis runs before breakup, and InitBreakup also hides the crisis panel, so a
            // character with both flags set shows only the revive panel.
            InitCrisis();
            InitBreakup();
        }
        
        /// <summary>
        /// Plays the mood-change animation at most once per SetData call. Returns the partner id when it
        /// played, or null when it was already played or the mood did not change.
        /// </summary>
        public string UpdateMood()
        {
            if (isMoodUpdated)
            {
                return null;
            }

            // Mood change is detected by title only; equal titles skip the animation even if the
            // sprite or colour differs.
            if (viewData.moodTitle == viewData.newMoodTitle)
            {
                return null;
            }
            
            // The Animator needs a state named exactly "UpdateMood".
            moodAnimator.Play("UpdateMood");

            // Swaps the visible mood pair so the new sprite and title stay in place after the
            // animation.
            SetMoodEnabled(false);
            SetNewMoodEnabled(true);

            isMoodUpdated = true;

            return viewData.Config.id;
        }

        #endregion

        #region Private Methods

        private void InitCrisis()
        {
            crisisPanel.gameObject.SetActive(viewData.isInCrisis);

            if (viewData.isInCrisis)
            {
                // Cleared before instantiating so repeated SetData calls leave a single crisis
                // view.
                crisisPanel.RemoveChildren();

                var crisisView = Instantiate(characterCrisisViewPrefab, crisisPanel);
                // The instance is created at runtime, so its injected fields are filled here
                // before SetData uses them.
                crisisView.InjectMono();

                crisisView.SetData(viewData.crisisViewData);
                
                // A crisis replaces the level and traits area, so both toggles are hidden along
                // with the panel.
                levelPanel.gameObject.SetActive(false);
                levelToggle.gameObject.SetActive(false);
                traitsToggle.gameObject.SetActive(false);
            }
        }
        
        private void InitBreakup()
        {
            revivePanel.gameObject.SetActive(viewData.isInBreakup);

            if (viewData.isInBreakup)
            {
                reviveImage.sprite = viewData.reviveViewData.reviveSprite;
                reviveAmountText.text = viewData.reviveViewData.reviveAmount;
                reviveInfoText.text = viewData.reviveViewData.reviveInfoText;
                
                // Cleared before adding so repeated SetData calls give one handler per click.
                reviveButton.onClick.RemoveAllListeners();
                reviveButton.onClick.AddListener(ReviveButtonClickHandler);
                
                // Breakup overrides crisis: the crisis panel that InitCrisis may have shown is
                // hidden again.
                crisisPanel.gameObject.SetActive(false);
                levelPanel.gameObject.SetActive(false);
                levelToggle.gameObject.SetActive(false);
                traitsToggle.gameObject.SetActive(false);
            }
        }
        
        private void InitMood()
        {
            moodImage.sprite = viewData.moodSprite;
            moodText.text = viewData.moodTitle;
            moodText.color = viewData.moodColor;

            newMoodImage.sprite = viewData.newMoodSprite;
            newMoodText.text = viewData.newMoodTitle;
            newMoodText.color = viewData.newMoodColor;
            
            SetMoodEnabled(true);
            SetNewMoodEnabled(false);
            // Mood starts un-swapped, which re-arms UpdateMood for this data.
            isMoodUpdated = false;
        }

        private void SetMoodEnabled(bool value)
        {
            moodImage.gameObject.SetActive(value);
            moodText.gameObject.SetActive(value);
        }
        
        private void SetNewMoodEnabled(bool value)
        {
            newMoodImage.gameObject.SetActive(value);
            newMoodText.gameObject.SetActive(value);
        }
        
        private void InitLeftSidePanel()
        {
            // buttonPanel shows only when no date or errand is active. For example, hasActiveDate
            // true and hasActiveErrand false shows only activeDataPanel; with both true, both
            // active panels show.
            buttonPanel.SetActive(!viewData.hasActiveDate && !viewData.hasActiveErrand);
            activeDataPanel.SetActive(viewData.hasActiveDate);
            activeErrandPanel.SetActive(viewData.hasActiveErrand);
        }

        private void InitToggles()
        {
            // Each toggle shows or hides its own panel directly through the handlers below.
            levelToggle.onValueChanged.AddListener(LevelToogleValueChanged);
            traitsToggle.onValueChanged.AddListener(TraitsToogleValueChanged);
        }

        private void InitCharacterInfo()
        {
            var characterConfig = viewData.Config;

            // The sprite comes from an atlas path in the character config and is loaded through an
            // IResourceManager resolved on each call.
            characterImage.sprite = this.Resolve<IResourceManager>().LoadSpriteFromAtlas(characterConfig.characterRelationshipSpritePath);

            characterNameLabel.text = viewData.characterName;
            descriptionText.text = viewData.characterDescription;
        }

        private void InitButtons()
        {
            // Each button follows the same pattern: set visibility from its flag, clear old
            // listeners, then attach the handler only when the button is enabled.
            var isCallButtonEnabled = viewData.isCallButtonEnabled;
            callButton.gameObject.SetActive(isCallButtonEnabled);
            callButton.onClick.RemoveAllListeners();
            if (isCallButtonEnabled)
            {
                callButton.onClick.AddListener(CallButtonClickHandler);
            }

            var isBreakupEnabled = viewData.isBreakupEnabled;
            breakupButton.gameObject.SetActive(isBreakupEnabled);
            breakupButton.onClick.RemoveAllListeners();
            if (isBreakupEnabled)
            {
                breakupButton.onClick.AddListener(BreakupButtonClickHandler);
            }

            var isErrandEnabled = viewData.isErrandEnabled;
            errandButton.gameObject.SetActive(isErrandEnabled);
            // Enabled and unlocked are separate flags, so the errand button can be visible but not
            // clickable.
            errandButton.interactable = viewData.isErrandUnlocked;
            errandButton.onClick.RemoveAllListeners();
            if (isErrandEnabled)
            {
                errandButton.onClick.AddListener(ErrandButtonClickHandler);
            }
        }

        private void InitSpeedup()
        {
            speedupCostText.text = viewData.skipAmount.ToString();

            var sprite = viewData.skipSprite;
            speedupImage.sprite = sprite;
        }

        private void InitTimer()
        {
            // Stops the timer and removes the previous handlers first, so a repeated SetData does
            // not leave two sets of handlers updating the text.
            StopTimer();
            var timeLeft = viewData.timeSecLeft;

            // Only a positive time starts the countdown. For example, timeSecLeft 90 shows the
            // speedup UI and runs for 90 seconds, while 0 hides that UI at once through
            // TimerComplete.
            if (timeLeft > 0)
            {
                SetTimerActive(true);

                timer.ProgressEvent += TimerProgressEventHandler;
                timer.CompleteEvent += TimerComplete;
        
                timer.StartTimerFromDuration(timeLeft);

            }
            else
            {
                TimerComplete();
            }
        }

        private void InitTraits()
        {
            // Old trait views are removed so the panel holds only the current traits; an empty
            // list leaves it empty.
            traintsPanel.transform.RemoveChildren();
            
            foreach (var trait in viewData.traits)
            {
                var view = Instantiate(romanceTraitViewPrefab, traintsPanel.transform);
                view.SetData(trait);
            }
        }

        private void InitMilestones()
        {
            // The level rewards pass through FoldRewards before the rewards view receives them.
            rewardsView.SetData(viewData.milestoneViewData.levelRewards.FoldRewards());

            nextMajorMilestoneText.text = viewData.milestoneViewData.nextLevelMajorMilestoneTitle;
            nextMajorMinorText.text = viewData.milestoneViewData.nextLevelMilestoneTitle;
            
            milestonePanel.RemoveChildren();
            
            // A single milestone view receives the whole milestone data.
            var view = Instantiate(milestoneViewPrefab, milestonePanel);
            view.SetData(viewData.milestoneViewData);
        }

        private void LevelToogleValueChanged(bool value)
        {
            levelPanel.SetActive(value);
        }

        private void TraitsToogleValueChanged(bool value)
        {
            traintsPanel.SetActive(value);
        }

        #endregion

        #region Callback Handlers

        private void CallButtonClickHandler()
        {
            callButtonEvent.Dispatch(viewData.Config.id);
        }

        private void BreakupButtonClickHandler()
        {
            buttonClickEvent.Dispatch(viewData.Config.id);
        }
        
        private void ErrandButtonClickHandler()
        {
            errandButtonEvent.Dispatch(viewData.Config.id);
        }

        private void ReviveButtonClickHandler()
        {
            // The view passes itself so the listener can act on this card.
            reviveButtonEvent.Dispatch(viewData.Config.id, this);
        }

        #endregion

        #region Timer

        /// <summary>
        /// Reached from the timer's CompleteEvent, and directly from InitTimer when no time is
        /// left.
        /// </summary>
        private void TimerComplete()
        {
            SetTimerActive(false);
        }

        private void SetTimerActive(bool value)
        {
            speedupCostText.gameObject.SetActive(value);
            callInfoHolder.gameObject.SetActive(value);
        }
        
        private void StopTimer()
        {
            timer.StopTimer();
            timer.ProgressEvent -= TimerProgressEventHandler;
            timer.CompleteEvent -= TimerComplete;
        }

        private void TimerProgressEventHandler(float progress, int timeLeft)
        {
            // timeLeft comes from the timer's progress event, so the text follows the countdown
            // without any polling here.
            timeText.text = timeFormatter.formatTime(timeLeft, true);
        }
        
        #endregion
    }
}
