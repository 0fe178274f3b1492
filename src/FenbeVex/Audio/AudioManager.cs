/*
 * Plays sound effects and music through AudioSource components added to a scene object named
 * AudioManager, taking mute and volume from an AudioModel. Each sound effect gets its own source,
 * and a cleanup on each tick destroys it once it stops. Music alternates between two sources that
 * cross-fade through FadeTo coroutines, and a third source holds ambient loops. The fader
 * dictionary records which source is fading in or out, and PlayMusic and FadeTo consult it to pick
 * a slot and to avoid starting a second fade on a source. InitConfig must run first, since it
 * creates the lists and hooks the tick and model-change handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Audio
{
	public class AudioManager : ISingleton, Injectable, IManager
	{
		public enum Fade
		{
			In = 1,
			Out
		}

		[Inject] private ILogger logger;
		[Inject] private ITimeProvider timeProvider;

		public event Action OnMusicPlaybackDone;

		/// <summary>
		/// Counts consecutive ticks on which the non-looping music source was found stopped; see
		/// CheckForNonPlayingMusic.
		/// </summary>
		private int finishedCount;
		/// <summary>
		/// Set once OnMusicPlaybackDone has fired for the current track; PlayMusic clears it.
		/// </summary>
		private bool eventDispatched;

		private AudioModel model;
		private List<AudioSource> sfxs;
		/// <summary>
		/// playSource is the music source most recently started by PlayMusic; stopSource is the one
		/// it fades out.
		/// </summary>
		private AudioSource playSource, stopSource;
		private GameObject audioHolder;

		private bool musicSourceInitialized;
		private AudioSource musicSource1;
		private AudioSource musicSource2;
		private AudioSource ambientSource;
		/// <summary>
		/// Keyed by direction, so one fade in and one fade out can be tracked at a time, each
		/// mapped to its source.
		/// </summary>
		private Dictionary<Fade, AudioSource> fader;
		
		private AudioConfig config;
		public AudioConfig Config
		{
			get { return config; }
		}

		/// <summary>
		/// Kept so PlayMusic can cancel a fade in when it takes that source over.
		/// </summary>
		private CoroutineExecutor.CoroutineItem fadeInCoroutine;

		/// <summary>
		/// Last clip passed to PlayMusic; repeated requests for it are ignored until playback ends
		/// or StopCurrentMusic clears it.
		/// </summary>
		private AudioClip currentClip;

		public void InitConfig(AudioConfig config)
		{
			this.config = config;
			timeProvider.OnSecondUpdate += TickEventHandler;
			model = this.Resolve<AudioModel>();
			model.OnModelChanged += OnModelChangeHandler;
			sfxs = new List<AudioSource>();
			fader = new Dictionary<Fade, AudioSource>();
		}

		/// <summary>
		/// Creates the two music sources and the ambient source on first use; the ambient source
		/// takes the music mute and volume, not the sound ones.
		/// </summary>
		private void InitMusicSources()
		{
			if (!musicSourceInitialized)
			{
				musicSourceInitialized = true;
				musicSource1 = CreateNewAudioSource(true, model.MuteMusic, model.MusicVolume);
				musicSource2 = CreateNewAudioSource(true, model.MuteMusic, model.MusicVolume);
				ambientSource = CreateNewAudioSource(true, model.MuteMusic, model.MusicVolume);
			}
		}

		/// <summary>
		/// Reapplies model settings to every live source; a fade already running keeps lerping
		/// toward the MusicVolume it read when it began.
		/// </summary>
		private void ResetAudioSettings()
		{
			foreach (var source in sfxs)
			{
				source.volume = model.SoundVolume;
				source.mute = model.MuteSound;
			}
			InitMusicSources();
			musicSource1.mute = model.MuteMusic;
			musicSource1.volume = model.MusicVolume;
			musicSource2.mute = model.MuteMusic;
			musicSource2.volume = model.MusicVolume;
			ambientSource.mute = model.MuteMusic;
			ambientSource.volume = model.MusicVolume;

			// Resumes the current music if it still has a clip but is stopped.
			if (playSource != null && !playSource.isPlaying && playSource.clip != null)
			{
				playSource.Play();
			}
		}

		/// <summary>
		/// Collects stopped sources first and removes them in a second pass, so the list is not
		/// changed while it is scanned; the AudioSource components are destroyed as well.
		/// </summary>
		private void RemoveNonPlayingSounds(List<AudioSource> sounds)
		{
			var inactiveSounds = new List<AudioSource>();
			for (int i = 0; i < sounds.Count; i++)
			{
				if (!sounds[i].isPlaying)
				{
					inactiveSounds.Add(sounds[i]);
				}
			}
			for (int i = 0; i < inactiveSounds.Count; i++)
			{
				UnityEngine.Object.Destroy(inactiveSounds[i]);
				sounds.Remove(inactiveSounds[i]);
			}
		}

		private void CheckForNonPlayingMusic()
		{
			if (playSource == null)
			{
				return;
			}
			// A stopped, non-looping track must be seen on two ticks in a row before
			// OnMusicPlaybackDone fires: the first tick sets finishedCount to 1, the second raises
			// it to 2 and dispatches. A tick on which it is playing or looping resets the count.
			if (!playSource.isPlaying && !playSource.loop && !eventDispatched)
			{
				finishedCount++;
				if(finishedCount > 1)
				{
					finishedCount = 0;
					currentClip = null;
					eventDispatched = true;
					OnMusicPlaybackDone.Dispatch();
				}
			}
			else
			{
				finishedCount = 0;
			}
		}

		internal void PlaySound(AudioClip clip, bool loop = false)
		{
			if (clip == null)
			{
				logger.Log("Audio", "try to play an audioclip that is NULL - " + StackTraceUtility.ExtractStackTrace());
				return;
			}
			// Each effect gets a fresh source, which RemoveNonPlayingSounds destroys after it
			// stops.
			var source = CreateNewAudioSource(loop, model.MuteSound, model.SoundVolume);
			source.clip = clip;
			source.Play();
			sfxs.Add(source);
		}

		public void StopSound(AudioClip clip)
		{
			// Matches by clip name, so every effect playing a clip with that name stops; the
			// stopped sources are removed on the next tick.
			var sources = sfxs.FindAll(x => x.clip.name == clip.name);
			foreach (var item in sources)
			{
				item.Stop();
			}
		}

		public AudioSource CreateNewAudioSource(bool loop, bool mute, float volume)
		{
			// The holder is looked up by name once and cached; all sources are components on that
			// one object.
			if (audioHolder == null)
			{
				audioHolder = GameObject.Find("AudioManager");
			}
			var newSource = audioHolder.AddComponent<AudioSource>();
			newSource.playOnAwake = false;
			newSource.volume = volume;
			newSource.loop = loop;
			newSource.mute = mute;
			return newSource;
		}

		public AudioSource CreateNewAmientSoundSource(bool loop)
		{
			return CreateNewAudioSource(loop, model.MuteSound, model.SoundVolume);
		}

		internal void PlayMusic(AudioClip clip, bool loop = true, float fadeTime = 1f)
		{
			if(clip == null)
			{
				return;
			}
			if(clip == currentClip)
			{
				return;
			}
			InitMusicSources();
			// A clip already playing on a music source is left alone unless it is fading out, in
			// which case it is started again on a slot chosen below.
			if (IsMusicPlaying(clip))
			{
				if (!IsFading(clip) || IsFading(clip, Fade.In))
				{
					return;
				}
			}

			// A source still fading in is reused: its fade coroutine is stopped and its entry
			// removed so FadeTo will accept it again, while stopSource keeps whatever it was
			// fading out.
			if (IsFading(musicSource1, Fade.In))
			{
				playSource = musicSource1;
				CoroutineExecutor.StopCoroutine(fadeInCoroutine);
				fader.Remove(Fade.In);
			}
			else if (IsFading(musicSource2, Fade.In))
			{
				playSource = musicSource2;
				CoroutineExecutor.StopCoroutine(fadeInCoroutine);
				fader.Remove(Fade.In);
			}
			else if (!musicSource1.isPlaying)
			{
				// Otherwise the first idle source plays the new clip and the other one is faded
				// out.
				playSource = musicSource1;
				stopSource = musicSource2;
			}
			else if (!musicSource2.isPlaying)
			{
				playSource = musicSource2;
				stopSource = musicSource1;
			}
			else
			{
				logger.Log(string.Format("could not find free music slot to play clip: {0}. currently playing clips are: {1}, {2}", clip.name, musicSource1.clip.name, musicSource2.clip.name));
			}
			currentClip = clip;
			finishedCount = 0;
			eventDispatched = false;
			playSource.clip = clip;
			playSource.loop = loop;
			playSource.Play();
			// Both fades run at the same time for fadeTime; FadeTo does nothing for a source that
			// is not playing or is already fading, so a silent stopSource is skipped.
			CoroutineExecutor.StartCoroutine(FadeTo(stopSource, Fade.Out, fadeTime));
			fadeInCoroutine = CoroutineExecutor.StartCoroutine(FadeTo(playSource, Fade.In, fadeTime));
		}

		public void PlayAmbientSound(AudioClip clip)
		{
			if (clip == null)
			{
				return;
			}
			InitMusicSources();
			if (ambientSource.clip != clip)
			{
				ambientSource.clip = clip;
			}
			// Play is called only when the source is stopped, so asking again for the same clip
			// keeps it running.
			if (!ambientSource.isPlaying)
			{
				ambientSource.Play();
			}
		}

		public void StopAmbientSound()
		{
			InitMusicSources();
			ambientSource.Stop();
			// After stopping, frees the clip's sample data if it was loaded.
			if (ambientSource.clip != null && ambientSource.clip.loadState == AudioDataLoadState.Loaded)
			{
				ambientSource.clip.UnloadAudioData();
			}
		}

		internal void StopCurrentMusic()
		{
			currentClip = null;
			// Fades the last started music source out over one second; clearing currentClip lets
			// the same clip be requested again.
			CoroutineExecutor.StartCoroutine(FadeTo(playSource, Fade.Out, 1f));
		}

		private bool IsFading(AudioSource src, Fade fade)
		{
			return fader.Contains(x => x.Value == src && x.Key == fade);
		}

		private bool IsFading(AudioClip clip, Fade fade)
		{
			return fader.Contains(x => x.Value.clip == clip && x.Key == fade);
		}

		private bool IsFading(AudioClip clip)
		{
			return fader.Contains(x => x.Value.clip.name == clip.name);
		}

		public bool IsMusicPlaying(AudioClip clip)
		{
			InitMusicSources();
			return (musicSource1.isPlaying && musicSource1.clip.name == clip.name) || (musicSource2.isPlaying && musicSource2.clip.name == clip.name);
		}

		private IEnumerator FadeTo(AudioSource source, Fade fade, float fadeTime)
		{
			// A fade in ramps from 0 to the model's MusicVolume and a fade out does the reverse;
			// with MusicVolume 0.5 and fadeTime 2, a fade in is at 0.125 after 0.5 seconds.
			float maxVol = model.MusicVolume;
			int minVol = 0;
			float startVolume = fade.Equals(Fade.In) ? minVol : maxVol;
			float endVolume = fade.Equals(Fade.In) ? maxVol : minVol;
			bool isFadingIn = IsFading(source, Fade.In);
			bool isFadingOut = IsFading(source, Fade.Out);
			// Only a playing source with no fade of its own is faded; otherwise the coroutine ends
			// at once.
			if (source != null && source.isPlaying && !isFadingIn && !isFadingOut)
			{
				source.volume = startVolume;
				fader.Add(fade, source);
				var start = Time.time;
				var elapsed = 0f;
				if (fadeTime > 0f)
				{
					// Steps once per frame; the normalised time is clamped, so the last frame
					// lands exactly on endVolume.
					while (elapsed < fadeTime)
					{
						elapsed = (Time.time - start);
						var normalisedTime = Mathf.Clamp(elapsed / fadeTime, 0, 1);
						source.volume = Mathf.Lerp(startVolume, endVolume, normalisedTime);
						yield return null;
					}
				}
				else
				{
					source.volume = endVolume;
				}
				fader.Remove(fade);

				// A finished fade out stops the source and unloads its clip data.
				if (endVolume <= 0f)
				{
					source.volume = endVolume;
					source.Stop();
					if(source.clip != null && source.clip.loadState == AudioDataLoadState.Loaded)
					{
						source.clip.UnloadAudioData();
					}
				}
			}
		}

		#region event handler

		/// <summary>
		/// Runs on each OnSecondUpdate from the time provider.
		/// </summary>
		private void TickEventHandler(float e)
		{
			RemoveNonPlayingSounds(sfxs);
			CheckForNonPlayingMusic();
		}

		private void OnModelChangeHandler()
		{
			ResetAudioSettings();
		}

		#endregion
	}
}
