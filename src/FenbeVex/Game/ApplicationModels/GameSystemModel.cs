/*
 * Holds per-session game flags: whether the poker table is shown, a new-season marker, the last
 * collected clue, and an episode-transition flag whose changes are broadcast through
 * OnEpisodeTransitionStatusChanged.
 */
using System;
using FenbeVex.DialogEngine;
using FenbeVex.LocationSystem;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using UnityEngine;
using FenbeVex.QuestEngine;
using FenbeVex.QuestEngine.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.GameCenter;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using Hollywood.Views.DialogSystemViews;
using UnityEngine.SceneManagement;
using Hollywood.Views.NavigationSystem;

namespace FenbeVex.Game.ApplicationModels
{
    public class GameSystemModel : Injectable, IModel
    {
        public bool newSeason;
        private bool showPokerTable = false;

        public GameResourceConfig collectedClue;

        public bool ShowPokerTable
        {
            get
            {
                return showPokerTable;
            }

            set
            {
                showPokerTable = value;
            }
        }

        public void Reset()
        {
            // Reset clears only these three fields and leaves EpisodeTransitionActive and its
            // subscribers as they are.
            showPokerTable = false;
            newSeason = false;
            collectedClue = null;
        }

        public event Action<bool> OnEpisodeTransitionStatusChanged;

        bool episodeTransitionActive;
        public bool EpisodeTransitionActive
        {
            get
            {
                return episodeTransitionActive;
            }
            set
            {
                episodeTransitionActive = value;
                // The event is dispatched on every assignment, even when the value is unchanged,
                // so listeners can receive repeated true or false values.
                OnEpisodeTransitionStatusChanged.Dispatch(value);
            }
        }
    }
}
