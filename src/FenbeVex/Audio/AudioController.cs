/*
 * Chooses which music plays and which ambient sound a location uses, reacting to scene loads, a
 * quest becoming active, the end of music playback and quest state changes. Every reselection goes
 * through PlayAudioForActiveQuestOrLocation, which waits half a second and then picks one clip by
 * a fixed priority. The quest, conversation, theme and transition fields carry state between these
 * calls. The handlers clear them to end a track. Init must run before any event arrives.
 */
using System.Collections;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using UnityEngine;
using FenbeVex.Game.Events;
using FenbeVex.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.LocationSystem;
namespace FenbeVex.Audio
{
    public class AudioController : Injectable, IController
    {
        [Inject]
        private GlobalViewModel viewModel;
        [Inject]
        private AudioManager audioManager;
        [Inject]
        private IScenesManager sceneManager;
        [Inject]
        private IEventManager eventManager;
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private LocationConfigCollection locationConfig;
        private CoroutineExecutor.CoroutineItem playAudioDelayedRoutine;
        /// <summary>
        /// The last quest whose event or finish music was chosen, kept so its music resumes after
        /// other triggers while it still qualifies.
        /// </summary>
        private QuestModel questWithAudio;
        private AudioClip conversationClip;
        private AudioClip mainThemeClip;
        private bool hasLocationTransition;
        public void Init()
        {
            sceneManager.OnSceneLoaded += HandleSceneLoaded;
            viewModel.quests.OnQuestActive += OnQuestActive;
            audioManager.OnMusicPlaybackDone += OnMusicPlaybackDone;
            eventManager.AddListener<QuestModelEvent>(OnQuestModelChanged);
        }
        void OnQuestModelChanged(QuestModelEvent e)
        {
            // Only the quest whose music is remembered switches to its finish music here;
            // finishing any other quest changes nothing.
            if (e.quest.State == QuestStateEnum.Finished && e.quest.HasFinishMusic && e.quest == questWithAudio)
            {
                PlayAudioForActiveQuestOrLocation(e.quest);
            }
        }
        private void OnMusicPlaybackDone()
        {
            // The theme plays only once, so it is cleared here to keep the reselection below from
            // choosing it again.
            if (mainThemeClip != null)
            {
                mainThemeClip = null;
            }
            PlayAudioForActiveQuestOrLocation(viewModel.quests.ActiveQuest);
        }
        private void OnQuestActive()
        {
            PlayAudioForActiveQuestOrLocation(viewModel.quests.ActiveQuest);
        }
        private void HandleSceneLoaded(SceneSwitchParams obj)
        {
            // A conversation started with a location transition lasts until the next scene load,
            // which clears it and the theme without choosing new music.
            if (hasLocationTransition)
            {
                hasLocationTransition = false;
                conversationClip = null;
                mainThemeClip = null;
            }
            else if (viewModel.quests.ActiveQuest == null && questWithAudio != null)
            {
                // With no active quest left, the remembered quest's music is dropped and music is
                // chosen afresh.
                questWithAudio = null;
                mainThemeClip = null;
                PlayAudioForActiveQuestOrLocation(viewModel.quests.ActiveQuest);
            }
            LocationConfig locationConfig = this.locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
            if (locationConfig.ambientClip == null)
            {
                audioManager.StopAmbientSound();
            }
            audioManager.PlayAmbientSound(locationConfig.ambientClip);
        }
        public void PlayAudioForActiveQuestOrLocation(QuestModel quest = null)
        {
            // Cancelling the pending routine makes rapid triggers collapse into one, so only the
            // last call within half a second chooses the music.
            if (playAudioDelayedRoutine != null)
            {
                CoroutineExecutor.StopCoroutine(playAudioDelayedRoutine);
            }
            playAudioDelayedRoutine = CoroutineExecutor.StartCoroutine(PlayAudioDelayed(quest));
        }
        private IEnumerator PlayAudioDelayed(QuestModel quest = null)
        {
            yield return new WaitForSeconds(0.5f);
            AudioClip clip = null;
            bool loop = true;
            // Priority, highest first: the given quest's event music while active, its finish
            // music once finished, a conversation clip held across a transition, the remembered
            // quest's music, the main theme, then the location's music.
            if (quest != null && quest.State == QuestStateEnum.Active && quest.HasEventMusic)
            {
                questWithAudio = quest;
                clip = questWithAudio.config.eventMusic;
            }
            else if (quest != null && quest.State == QuestStateEnum.Finished && quest.HasFinishMusic)
            {
                questWithAudio = quest;
                clip = quest.config.finishMusic;
            }
            else if (conversationClip != null && hasLocationTransition)
            {
                clip = conversationClip;
            }
            else if (questWithAudio != null && ((questWithAudio.State == QuestStateEnum.Active && questWithAudio.HasEventMusic) || (questWithAudio.State == QuestStateEnum.Finished && questWithAudio.HasFinishMusic)))
            {
                if (questWithAudio.State == QuestStateEnum.Active && questWithAudio.HasEventMusic)
                {
                    clip = questWithAudio.config.eventMusic;
                }
                else if (questWithAudio.State == QuestStateEnum.Finished && questWithAudio.HasFinishMusic)
                {
                    clip = questWithAudio.config.finishMusic;
                }
            }
            else if (mainThemeClip != null)
            {
                clip = mainThemeClip;
                // Only the main theme plays without looping.
                loop = false;
            }
            else
            {
                LocationConfig locationConfig = this.locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
                clip = locationConfig.musicClip;
            }
            audioManager.PlayMusic(clip, loop, 1);
        }
        public void PlayConversationMusic(AudioClip clip, bool hasLocationTransition)
        {
            // A null clip is ignored and leaves all state unchanged. The clip plays at once rather
            // than through the delayed routine, so a reselection already pending there still runs
            // afterwards.
            if (clip != null)
            {
                mainThemeClip = null;
                conversationClip = clip;
                this.hasLocationTransition = hasLocationTransition;
                audioManager.PlayMusic(conversationClip, true, 1f);
            }
        }
        public void PlayMainThemeMusic()
        {
            // Stored so that later reselections choose the theme when nothing higher applies,
            // until it finishes or a conversation clears it.
            mainThemeClip = audioManager.Config.mainThemeMusic;
            audioManager.PlayMusic(mainThemeClip, false, 0f);
        }
    }
}
