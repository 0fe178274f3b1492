/*
 * Shows a popup that pages through seasons, shows each season's episodes as toggle tabs, and lists
 * the selected episode's clues under an animated progress bar. Assigning the season index rebuilds
 * the tabs. The last unlocked tab is then switched on, and its toggle listener stores the episode
 * index and rebuilds the clue list. Tabs unlock up to the player's current episode from the quest
 * utilities. SetData supplies the clue model; until it is set, tabs carry no new-clue pips and no
 * clues are listed. Checkpoint changes refresh the pip of the selected tab.
 */
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.CheckpointSystem;
using FenbeVex.Game.Clues;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.ClueView
{
    public class ClueView2 : PopupView, IClueView
    {
        #region Config Variables

        [SerializeField] private StandardText progressText;
        [SerializeField] private Slider progressBar;
        [SerializeField] private ClueEpisodeTab episodeTabPrefab;
        [SerializeField] private StandardText currentEpisodeText;
        [SerializeField] private StandardText currentSeasonText;
        [SerializeField] private ToggleGroup episodePanel;
        [SerializeField] private ExtendedButton nextSeasonButton;
        [SerializeField] private ExtendedButton previousSeasonButton;
        [SerializeField] private ExtendedButton closeButton;
        [SerializeField] private ClueItem2 clueItemPrefab;
        [SerializeField] private Transform cluesPanel;

        [SerializeField] private Image characterImage1;
        [SerializeField] private Image characterImage2;
        [SerializeField] private Image characterImage3;

        #endregion

        #region Mixins

        [Inject] private Config config;
        [Inject] private IQuestsModel quests;
        [Inject] private IQuestUtilities questutilities;
        [Inject] private ITween tween;
        [Inject] private ICheckpointModel checkPointModel;

        #endregion

        #region Variables

        /// <summary>
        /// Clue item instances under cluesPanel, kept so each can be uninitialised before its
        /// object is destroyed.
        /// </summary>
        private IList<ClueItem2> clueItems = new List<ClueItem2>();

        private IClueViewModel clueModel;
        private int currentEpisodeIndexPlaceholder;

        /// <summary>
        /// Tab whose new-clue pip the checkpoint handler refreshes; set to the tab with Index 0
        /// during a rebuild and to whichever tab fires its toggle listener.
        /// </summary>
        private ClueEpisodeTab currentEpisodeTab;
        private int currentSeasonPlaceholder;

        #endregion

        #region Protperties

        private int currentEpisodeIndex
        {
            get => currentEpisodeIndexPlaceholder;
            set => currentEpisodeIndexPlaceholder = value;
        }

        /// <summary>
        /// Every assignment reruns UpdateSeason, even with an unchanged value, so the tabs are torn
        /// down and rebuilt each time.
        /// </summary>
        private int currentSeasonIndex
        {
            get => currentSeasonPlaceholder;
            set
            {
                currentSeasonPlaceholder = value;
                UpdateSeason();
            }
        }

        /// <summary>
        /// Indexes config.Seasons directly, so currentSeasonIndex must stay within 0 to
        /// Seasons.Length - 1; the button handlers wrap it to keep it there.
        /// </summary>
        private SeasonConfig currentSeason => config.Seasons[currentSeasonIndex];

        #endregion

        #region Public Methods

        public override void Init()
        {
            base.Init();
            
            nextSeasonButton.onClick.AddListener(() =>
            {
                // Wraps forward: with 3 seasons, index 2 becomes (2 + 1) % 3 = 0.
                currentSeasonIndex = (currentSeasonIndex + 1) % config.Seasons.Length;
                currentEpisodeIndex = 0;
            });
            previousSeasonButton.onClick.AddListener(() =>
            {
                // Wraps backward from the first season to the last one.
                if (currentSeasonIndex == 0)
                {
                    currentSeasonIndex = config.Seasons.Length - 1;
                }
                else
                {
                    currentSeasonIndex = (currentSeasonIndex - 1) % config.Seasons.Length;
                }
                
                currentEpisodeIndex = 0;
            });

            var win = this;
            closeButton.onClick.AddListener(() => { win.Hide(); });

            checkPointModel.OnCheckpointChanged += CheckPointsChangedHandler;
            
            // Goes through the property setter, so the first season's tabs are built here, before
            // SetData has supplied any clue model.
            currentSeasonIndex = 0;
        }

        private void CheckPointsChangedHandler(CheckpointVO vo)
        {
            // Only the selected tab is refreshed, because a checkpoint change can alter which
            // clues count as new.
            UpdateHighlightPip(currentEpisodeTab, currentEpisodeIndex);
        }

        private void UpdateSeason()
        {
            currentSeasonText.TextKey = currentSeason.seasonName;
            // Old tabs are removed first so that rebuilding leaves only the new season's tabs in
            // the toggle group.
            episodePanel.transform.RemoveChildren();

            var currentEpisode = questutilities.CurrentEpisode;
            // This local hides the field: it is the index of the player's current episode in this
            // season; a season before the player's one opens every tab, a later one leaves every
            // tab locked.
            var currentEpisodeIndex = currentSeason.episodes.FindIndex(x => x == currentEpisode);
            // The loop stops as soon as the index is set, so finding the episode in any later
            // season is enough to unlock the whole shown season.
            for (var s = currentSeasonIndex + 1; s < config.Seasons.Length && currentEpisodeIndex < 0; s++)
            {
                if (config.Seasons[s].episodes.FindIndex(x => x == currentEpisode) >= 0)
                {
                    currentEpisodeIndex = currentSeason.episodes.Length - 1;
                }
            }

            Toggle lastSelectableToggle = null;

            for (var i = 0; i < currentSeason.episodes.Length; i++)
            {
                var episodeTab = Instantiate(episodeTabPrefab);
                episodeTab.Init();

                episodeTab.transform.SetParent(episodePanel.transform, false);

                if (clueModel != null)
                {
                    UpdateHighlightPip(episodeTab, i);
                }
                else
                {
                    // Without a clue model the tab still gets its number label and index, but no
                    // new-clue flag.
                    episodeTab.SetData((i + 1).ToString(), i, false);
                }


                episodeTab.Toggle.isOn = i == 0;
                episodeTab.Toggle.group = episodePanel;

                // Example: with 5 episodes and the player on the third one, the index is 2, so
                // tabs 0 to 2 are unlocked and tabs 3 and 4 stay disabled.
                var isUlocked = i <= currentEpisodeIndex;


                episodeTab.Toggle.interactable = isUlocked;

                // Every tab starts off; only the last unlocked toggle is switched on after the
                // loop.
                episodeTab.Toggle.isOn = false;

                if (isUlocked)
                {
                    episodeTab.SetStandardColor();
                    
                    if (currentEpisodeIndex == i)
                    {
                        episodeTab.SetSelectedColor();
                    }
                    
                    lastSelectableToggle = episodeTab.Toggle;

                    if ((episodeTab.Index == 0))
                    {
                        currentEpisodeTab = episodeTab;
                    }

                    // The listener ignores the toggle value, so it runs both when a tab is
                    // switched on and when it is switched off by the group.
                    episodeTab.Toggle.onValueChanged.AddListener(x =>
                    {
                        this.currentEpisodeIndex = episodeTab.Index;
                        currentEpisodeTab = episodeTab;
                        UpdateEpisode();

                        UpdateHighlightPip(episodeTab, this.currentEpisodeIndex);
                
                    });
                }
                else
                {
                    episodeTab.SetDisabledColor();
                }
            }

            // Switching this toggle on fires its listener, which selects that episode and builds
            // its clue list; when every tab is locked, nothing is selected.
            if (lastSelectableToggle != null)
            {
                lastSelectableToggle.Select();
                lastSelectableToggle.isOn = true;
            }
        }

        /// <summary>
        /// Sets the tab's label to the 1-based episode number and flags whether the model reports
        /// newly collected clues for that episode; does nothing without a clue model.
        /// </summary>
        private void UpdateHighlightPip(ClueEpisodeTab episodeTab, int i)
        {
            if (clueModel != null)
            {
                var newClueConfigs = clueModel.GetNewCollectedCluesFor(currentSeason.episodes[i]);
                var hasNewClues = newClueConfigs.Count > 0;
                episodeTab.SetData((i + 1).ToString(), i, hasNewClues);
            }
        }

        private void UpdateEpisode()
        {
            if (currentSeason.episodes.Length > 0)
            {
                var currentEpisodeConfig = currentSeason.episodes[currentEpisodeIndex];

                // Comparing against the shown episode name skips a rebuild when the same episode
                // is selected again, for example when SetData calls this right after the toggle
                // listener has already run.
                if (currentEpisodeText.TextKey != currentEpisodeConfig.episodeName && clueModel != null)
                {
                    currentEpisodeText.TextKey = currentEpisodeConfig.episodeName;
                    
                    foreach (var clueItem in clueItems)
                    {
                        clueItem.Uninit();
                        Destroy(clueItem.gameObject);
                    }
                    clueItems.Clear();
                    
                    var unlockedClueConfigs = clueModel.GetCollectedCluesFor(currentEpisodeConfig);

                    var lockedClueConfigs = clueModel.GetRemainingCluesFor(currentEpisodeConfig);
                    
                    // Example: 3 collected and 1 remaining clues give 3 / 4 = 0.75.
                    var percent = (float)(unlockedClueConfigs.Count) /
                                  (float)(unlockedClueConfigs.Count + lockedClueConfigs.Count);
                    
                    var renderTask = new TweenTask(0,
                        percent,
                        x =>
                        {
                            progressBar.value = x;
                            // Truncates rather than rounds: 0.756 is shown as 75%.
                            progressText.text = ((int)(x * 100)) + "%";
                        });
                    
                    tween.Move(new[] { renderTask }, 1f);
                    
                    cluesPanel.transform.RemoveChildren();

                    // Collected clues are listed first and marked unlocked, followed by the
                    // remaining clues marked locked.
                    foreach (var clueConfig in unlockedClueConfigs)
                    {
                        var clueItem = Instantiate(clueItemPrefab);
                        clueItem.InjectMono();
                        clueItem.SetData(clueConfig, true);
                        
                        clueItem.transform.SetParent(cluesPanel, false);

                        clueItems.Add(clueItem);
                    }

                    foreach (var clueConfig in lockedClueConfigs)
                    {
                        var clueItem = Instantiate(clueItemPrefab);
                        clueItem.InjectMono();
                        clueItem.SetData(clueConfig, false);
                        
                        clueItem.transform.SetParent(cluesPanel, false);

                        clueItems.Add(clueItem);
                    }
                }

                // Each of the three character slots is shown only when the episode config has a
                // sprite for it, and is hidden otherwise.
                if (currentEpisodeConfig.characterSprite1 != null)
                {
                    characterImage1.sprite = currentEpisodeConfig.characterSprite1;
                    characterImage1.gameObject.SetActive(true);
                }
                else
                {
                    characterImage1.gameObject.SetActive(false);
                }
                
                if (currentEpisodeConfig.characterSprite2 != null)
                {
                    characterImage2.sprite = currentEpisodeConfig.characterSprite2;
                    characterImage2.gameObject.SetActive(true);
                }
                else
                {
                    characterImage2.gameObject.SetActive(false);
                }
                
                if (currentEpisodeConfig.characterSprite3 != null)
                {
                    characterImage3.sprite = currentEpisodeConfig.characterSprite3;
                    characterImage3.gameObject.SetActive(true);
                }
                else
                {
                    characterImage3.gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Removes the button listeners and the checkpoint subscription added in Init.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();
            
            nextSeasonButton.onClick.RemoveAllListeners();
            previousSeasonButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
            checkPointModel.OnCheckpointChanged -= CheckPointsChangedHandler;

            // Each created clue item is uninitialised before its game object is destroyed.
            foreach (var item in clueItems)
            {
                item.Uninit();
                Destroy(item.gameObject);
            }
        }

        public void SetData(IClueViewModel clueViewModel)
        {
            // The model must be stored before rebuilding, because both the pips and the clue list
            // read it.
            clueModel = clueViewModel;

            UpdateSeason();
            UpdateEpisode();
        }

        #endregion
    }
}
