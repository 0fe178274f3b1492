/*
 * Lets the user pick a story quest by season, then episode, then quest, plus a romance quest and a
 * grind quest, each with a target state, and stores the applied choices for other code to read.
 * Init fills the dropdowns from the injected helper, wires the listeners and then starts a
 * cascade: a season fills the episode list, an episode fills the quest list and resets all three
 * quest selections, and each quest handler copies the chosen id into its input field. Apply reads
 * all six dropdowns into private fields exposed by read-only properties, then sets IsAdvanced,
 * which raises OnIsAdvanced only when the flag changes.
 */
using System;
using FenbeVex;
using Hollywood.Configs;
using FenbeVex.Controllers;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UI;
using FenbeVex.UserSystem;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.ClickRecorderSystem;


namespace FenbeVex.QuateVel.View
{
    public class AdvancedFakeStoryQuestsPopup : PopupView
    {
        [SerializeField] Text fakingQuestInfoText;

        [SerializeField] InputField questIdInput;
        [SerializeField] InputField romanceQuestIdInput;
        [SerializeField] InputField grindQuestIdInput;
        [SerializeField] Dropdown seasonDropdown;
        [SerializeField] Dropdown episodeDropdown;
        [SerializeField] Dropdown questDropdown;
        [SerializeField] Dropdown stateDropdown;
        [SerializeField] Dropdown romanceDropdown;
        [SerializeField] Dropdown romanceStateDropdown;
        [SerializeField] Dropdown grindDropdown;
        [SerializeField] Dropdown grindStateDropdown;
        [SerializeField] Button applyButton;
        [SerializeField] Button closeButton;
        [SerializeField] Toggle useSkipFile;

        /// <summary>
        /// Every option list comes from this helper, and the handlers cast entries to DataOption of
        /// a season, episode, quest or state type, so an entry of another type would throw
        /// InvalidCastException on selection.
        /// </summary>
        [Inject] FakeQuestsViewHelper helper;

        bool isAdvanced;


        /// <summary>
        /// These hold the last applied selection and keep their defaults, null for the quests,
        /// until the apply button has been clicked at least once.
        /// </summary>
        QuestConfig quest;
        QuestStateEnum questState;
        QuestConfig romanceQuest;
        QuestStateEnum romanceState;

        QuestConfig grindQuest;
        QuestStateEnum grindState;

        /// <summary>
        /// Sets the flag directly, so the starting value never raises OnIsAdvanced.
        /// </summary>
        public AdvancedFakeStoryQuestsPopup(bool isAdvanced)
        {
            this.isAdvanced = isAdvanced;
        }

        public event System.Action OnIsAdvanced;
        
        public override void Init()
        {
            base.Init();

            applyButton.onClick.AddListener(ApplyButtonClickHandler);
            closeButton.onClick.AddListener(OkButtonClicked);

            // The state and romance/grind lists are filled only here; the season cascade below
            // never replaces them.
            stateDropdown.options = helper.GetStateOptions();
            romanceStateDropdown.options = helper.GetStateOptions();
            grindStateDropdown.options = helper.GetStateOptions();
            seasonDropdown.options = helper.GetSeasonOptions();
            romanceDropdown.options = helper.GetRomanceQuestOptions();
            grindDropdown.options = helper.GetGrindQuestOptions();

            seasonDropdown.onValueChanged.AddListener(SeasonChangedHandler);
            episodeDropdown.onValueChanged.AddListener(EpisodeChangedHandler);
            questDropdown.onValueChanged.AddListener(QuestChangedHandler);
            romanceDropdown.onValueChanged.AddListener(RomanceQuestChangedHandler);
            grindDropdown.onValueChanged.AddListener(GrindQuestChangedHandler);

            // Runs the cascade for the first season by hand; without it the episode and quest
            // dropdowns and the id inputs stay empty until the user changes season.
            SeasonChangedHandler(0);
        }

        private void Destroy()
        {
            applyButton.onClick.RemoveAllListeners();

            seasonDropdown.onValueChanged.RemoveAllListeners();
            episodeDropdown.onValueChanged.RemoveAllListeners();
            questDropdown.onValueChanged.RemoveAllListeners();

            romanceDropdown.onValueChanged.RemoveAllListeners();
            grindDropdown.onValueChanged.RemoveAllListeners();
        }

        void SeasonChangedHandler(int index)
        {
            // With an empty season list, index 0 fails the check, the episode options keep
            // whatever they held, and the reset and cascade below still run.
            if (seasonDropdown.options.Count > index)
            {
                var selectedSeason = (DataOption<SeasonConfig>)seasonDropdown.options[index];
                episodeDropdown.options = helper.GetEpisodeOptions(selectedSeason.data);
            }

            // SetValueWithoutNotify keeps the episode listener from firing, so
            // EpisodeChangedHandler runs exactly once, through the explicit call below;
            // RefreshShownValue updates the caption that the silent set does not.
            episodeDropdown.SetValueWithoutNotify(0);
            episodeDropdown.RefreshShownValue();
            EpisodeChangedHandler(0);
        }

        void EpisodeChangedHandler(int index)
        {
            if (episodeDropdown.options.Count > index)
            {
                var selectedEpisode = (DataOption<EpisodeConfig>)episodeDropdown.options[index];
                questDropdown.options = helper.GetOnlyQuestOptions(selectedEpisode.data);
            }

            questDropdown.SetValueWithoutNotify(0);
            questDropdown.RefreshShownValue();
            // Romance and grind selections go back to their first entry on every episode change,
            // though their option lists do not depend on the episode.
            romanceDropdown.SetValueWithoutNotify(0);
            romanceDropdown.RefreshShownValue();
            grindDropdown.SetValueWithoutNotify(0);
            grindDropdown.RefreshShownValue();
            QuestChangedHandler(0);
            RomanceQuestChangedHandler(0);
            GrindQuestChangedHandler(0);
        }

        void QuestChangedHandler(int index)
        {
            // Example: with three quests and index 0 the first quest's id goes into the input and
            // apply is enabled; with an empty list the input is cleared and the Button component
            // is disabled, so apply cannot be clicked.
            if (questDropdown.options.Count > index)
            {
                var d = (DataOption<QuestConfig>)questDropdown.options[index];
                questIdInput.text = d.data.id.ToString();
                applyButton.enabled = true;
            }
            else
            {
                questIdInput.text = string.Empty;
                applyButton.enabled = false;
            }
        }

        void RomanceQuestChangedHandler(int index)
        {
            // Unlike the story quest, an empty romance list only clears the input and leaves the
            // apply button as it is.
            if (romanceDropdown.options.Count > index)
            {
                var d = (DataOption<QuestConfig>)romanceDropdown.options[index];
                romanceQuestIdInput.text = d.data.id.ToString();
            }
            else
            {
                romanceQuestIdInput.text = string.Empty;
            }
        }

        void GrindQuestChangedHandler(int index)
        {
            if (grindDropdown.options.Count > index)
            {
                var d = (DataOption<QuestConfig>)grindDropdown.options[index];
                grindQuestIdInput.text = d.data.id.ToString();
            }
            else
            {
                grindQuestIdInput.text = string.Empty;
            }
        }

        /// <summary>
        /// Reads the current value of all six dropdowns; an empty romance or grind list leaves its
        /// quest null.
        /// </summary>
        void ApplyButtonClickHandler()
        {
            // Indexes the lists by their current value without a bounds check; the quest list is
            // non-empty here because an empty one disables the apply button, but an empty state
            // list would throw.
            var selectedState = (DataOption<QuestStateEnum>)stateDropdown.options[stateDropdown.value];
            var selectedQuest = (DataOption<QuestConfig>)questDropdown.options[questDropdown.value];

            quest = selectedQuest.data;
            questState = selectedState.data;

            var selectedRomanceState = (DataOption<QuestStateEnum>)romanceStateDropdown.options[romanceStateDropdown.value];
            // An empty romance list yields null instead of throwing, so RomanceQuest reads null
            // after apply.
            var selectedRomanceQuest = romanceDropdown.options.Count > romanceDropdown.value ? (DataOption<QuestConfig>)romanceDropdown.options[romanceDropdown.value] : null;

            romanceState = selectedRomanceState.data;
            romanceQuest = selectedRomanceQuest?.data;


            var selectedGrindState = (DataOption<QuestStateEnum>)grindStateDropdown.options[grindStateDropdown.value];
            var selectedGrindQuest = grindDropdown.options.Count > grindDropdown.value ? (DataOption<QuestConfig>)grindDropdown.options[grindDropdown.value] : null;

            grindState = selectedGrindState.data;
            grindQuest = selectedGrindQuest?.data;

            // Set last, so handlers of OnIsAdvanced already see every quest and state field
            // updated.
            IsAdvanced = true;
        }

        public override void OkButtonClicked()
        {
            base.OkButtonClicked();

        }

        public bool IsAdvanced
        {
            get
            {
                return isAdvanced;
            }
            set
            {
                // Because apply always sets true, only the first apply after a false value raises
                // the event; later applies update the fields silently.
                if (isAdvanced != value)
                {
                    isAdvanced = value;
                    OnIsAdvanced?.Invoke();
                }
            }
        }

        public QuestConfig Quest
        {
            get { return quest; }
        }

        public QuestConfig RomanceQuest { get { return romanceQuest; } }
        public QuestConfig GrindQuest { get { return grindQuest; } }

        public QuestStateEnum QuestState
        {
            get { return questState; }
        }

        public QuestStateEnum RomanceState { get { return romanceState; } }
        public QuestStateEnum GrindState {  get { return grindState; } }

        public Text FakingQuestInfoText
        {
            get { return fakingQuestInfoText; }
            set
            {
                // Assigns only when the reference differs; nothing is raised either way.
                if (fakingQuestInfoText != value)
                {
                    fakingQuestInfoText = value;
                }
            }
        }
    }
}
