/*
 * Shows the season and episode transition screen and advances the story to the next episode. Init
 * creates the hidden transition view and, one frame later, checks whether the next episode can
 * start; HandleQuestCollected repeats that same check. When StartNextEpisodeCommand can run, a
 * coroutine waits for open popups, plays the transition, executes the command halfway through it
 * and then dispatches the episode change. The episodeTransitionInProgress flag keeps a second
 * check from starting another transition while one is running.
 */
using Hollywood.Views.QuestsViews.EpisideViews;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Core;
using FenbeVex.Core.UI;
using FenbeVex.Core.Utilities;
using FenbeVex.DialogEngine;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UI;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using System.Collections;
using UnityEngine;

namespace FenbeVex.QuestEngine.Managers {
    /// <summary>
    /// Handles dialogs for a seasons 
    /// </summary>
    public class EpisodesManager : ISingleton, Injectable, IManager {

        [Inject]
        private IWidgetManager widgetManager = null;

        [Inject]
        private PopUpManager popupManager = null;

        [Inject]
        private IQuestsModel questsModel = null;

        [Inject]
        private UserDataModel user = null;

        [Inject]
        private IQuestUtilities questUtils = null;

        [Inject]
        private ICommandExecutor commandExecutor = null;

        [Inject]
        GlobalViewModel globalViewModel = null;

        [Inject]
        ILocalizationManager localization = null;

        EpisodeTransitionView episodeView;

        /// <summary>
        /// Set by CheckForTransition and cleared at the end of StartNextEpisode.
        /// </summary>
        private bool episodeTransitionInProgress = false;

        /// <summary>
        /// The view is hidden straight away. Clicking it hides it and clears
        /// EpisodeTransitionActive, and its hide callback may turn on the poker table.
        /// </summary>
        public void Init() {
            Transform parent = this.Resolve<EpisodePanelView>().transform;
            episodeView = widgetManager.Show<EpisodeTransitionView>(parent, false, false, false, false);
            episodeView.clickAction = OnEpisodeClickView;
            episodeView.hideAction = OnEpisodeHideView;
            episodeView.HideNow();

            CoroutineExecutor.StartCoroutine(TryToShowEpisodeTransitionWithDelay());
        }

        public void Uninit() {
        }

        /// <summary>
        /// Replays the current episode's screen only: with no command nothing is executed, and the
        /// zero delay adds no wait before it shows.
        /// </summary>
        public void ShowCurrentEpisodeTransition() {
            EpisodeConfig episode = questUtils.CurrentEpisode;
            SeasonConfig season = questUtils.CurrentSeason;
            CoroutineExecutor.StartCoroutine(StartNextEpisode(0, season, episode, null, true));
        }

        /// <summary>
        /// Waits one frame before checking. Every branch reaches CheckForTransition, either
        /// directly or through HandleQuestCollected.
        /// </summary>
        IEnumerator TryToShowEpisodeTransitionWithDelay() {
            yield return null;
            QuestConfig notCollectedQuestConfig;
            questUtils.GetNotCollectedQuest(questsModel.StoryQuestModel, out notCollectedQuestConfig);
            if (notCollectedQuestConfig == null) {
                QuestModel questModel = questUtils.CurrentStoryQuestModel;
                if (questModel != null) {
                    HandleQuestCollected(questModel);
                } else {
                    CheckForTransition();
                }
            } else {
                CheckForTransition();
            }
        }


        public void HandleQuestCollected(QuestModel quest) {
            CheckForTransition();
        }

        void CheckForTransition() {
            if (episodeTransitionInProgress) {
                return;
            }

            // The command is injected here so its CanExecute can be read before anything is shown.
            StartNextEpisodeCommand startNextEpisodeCommand = new StartNextEpisodeCommand();
            startNextEpisodeCommand.Inject(null);

            if (startNextEpisodeCommand.CanExecute) {
                // The next episode may be in the current season; NextSeason alone is null within the last season.
                SeasonConfig season = System.Array.IndexOf(questUtils.CurrentSeason.episodes, questUtils.NextEpisode) >= 0 ? questUtils.CurrentSeason : questUtils.NextSeason;
                EpisodeConfig episode = questUtils.NextEpisode;

                // The flag is set only when a transition actually starts, which is passed a
                // one-second delay.
                if (season != null && episode != null) {
                    episodeTransitionInProgress = true;
                    CoroutineExecutor.StartCoroutine(StartNextEpisode(1, season, episode, startNextEpisodeCommand, true));
                }
            } else if (globalViewModel.gameSystemModel.ShowPokerTable) {
            }
        }


        /// <summary>
        /// In bot mode delayTime is ignored, and the screen lasts 1 second instead of
        /// episode.transitionTime.
        /// </summary>
        IEnumerator StartNextEpisode(float delayTime, SeasonConfig season, EpisodeConfig episode, StartNextEpisodeCommand startNextEpisodeCommand, bool autoHide) {
            if (startNextEpisodeCommand != null && globalViewModel.gameSystemModel.ShowPokerTable) {
            }
            // Without a prefab, or with auto-skip on, the episode advances with no transition screen.
            if (episode.prefab != null && !episode.autoSkipTransition) {
                globalViewModel.gameSystemModel.EpisodeTransitionActive = true;
                if (startNextEpisodeCommand != null) {
                    // Only command-driven transitions wait. The coroutine yields on each active
                    // popup in turn until GetActivePopup reports none.
                    while (popupManager.GetActivePopup(out PopupView popup)) {
                        yield return new UntilUIWindowActive(popup);
                    }
                }
                // E.g. season id 2 and episode id 5 give "Season 2 - Episode 5"; this label is not
                // localized, unlike the name and description.
                string number = "Season " + season.id + " - Episode " + episode.id;

                int transitionTime= 1;
                if (!globalViewModel.botMode) {
                    transitionTime = episode.transitionTime;
                    yield return new WaitForSeconds(delayTime);
                }
                episodeView.SetData(number, localization.Get(episode.episodeName), localization.Get(episode.description), transitionTime, episode.prefab, autoHide);

                // transitionTime is an int, so halving it is integer division: 5 gives 2 seconds
                // and 1 gives 0 seconds.
                yield return new WaitForSeconds(transitionTime / 2);    // Wait for half of the transition time

                // The story advances while the screen is still up; EpisodeTransitionActive stays
                // true until the player clicks the view.
                if (startNextEpisodeCommand != null) {
                    commandExecutor.Execute(startNextEpisodeCommand);
                    questsModel.StoryQuestModel.DispatchOnEpisodeChanged();
                }
            } else if (startNextEpisodeCommand != null) {
                commandExecutor.Execute(startNextEpisodeCommand);
                questsModel.StoryQuestModel.DispatchOnEpisodeChanged();
            }

            // Reached on every path through the coroutine, so a later CheckForTransition can start
            // a new transition.
            episodeTransitionInProgress = false;
        }


        /// <summary>
        /// Only a new season turns the poker table on; with newSeason false, hiding changes
        /// nothing.
        /// </summary>
        void OnEpisodeHideView() {
            if (globalViewModel.gameSystemModel.newSeason) {
                globalViewModel.gameSystemModel.ShowPokerTable = true;
            }
        }


        void OnSeasonHideView() { }

        /// <summary>
        /// The only place EpisodeTransitionActive is cleared.
        /// </summary>
        void OnEpisodeClickView() {
            episodeView.Hide();
            globalViewModel.gameSystemModel.EpisodeTransitionActive = false;
        }
    }
}
