/*
 * Holds mute flags and volumes for sound effects and music, capping sound at 1 and music at 0.5,
 * and raises OnModelChanged so listeners can reapply them. Property setters dispatch only when a
 * value changes; Update sets all four at once and always dispatches.
 */
using System;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Audio
{
	public class AudioModel : ICloneable<AudioModel>, Injectable, IModel
	{
		private const float MAX_SOUND_VOLUME = 1f;
		private const float MAX_MUSIC_VOLUME = 0.5f;

		public event Action OnModelChanged;

		private bool muteSound;
		public bool MuteSound
		{
			get
			{
				return muteSound;
			}
			set
			{
				if (muteSound != value)
				{
					muteSound = value;
					OnModelChanged.Dispatch();
				}
			}
		}
	
		private bool muteMusic;
		public bool MuteMusic
		{
			get
			{
				return muteMusic;
			}
			set
			{
				if (muteMusic != value)
				{
					muteMusic = value;
					OnModelChanged.Dispatch();
				}
			}
		}

		[Range(0f, MAX_SOUND_VOLUME)] float soundVolume = MAX_SOUND_VOLUME;
		[Range(0f, 1f)] float musicVolume = MAX_MUSIC_VOLUME;

		/// <summary>
		/// Writes the fields directly and skips the setters' change checks; a musicVolume of 0.8 is
		/// stored as 0.5.
		/// </summary>
		internal void Update(bool muteSound, bool muteMusic, float soundVolume, float musicVolume)
		{
			this.muteSound = muteSound;
			this.muteMusic = muteMusic;
			this.soundVolume = Math.Min(soundVolume, MAX_SOUND_VOLUME);
			this.musicVolume = Math.Min(musicVolume, MAX_MUSIC_VOLUME);
			OnModelChanged.Dispatch();
		}

		/// <summary>
		/// Copies the four values into a new model; event subscribers are not carried over.
		/// </summary>
		public AudioModel Clone()
		{
			return new AudioModel()
			{
				muteSound = muteSound,
				muteMusic = muteMusic,
				soundVolume = soundVolume,
				musicVolume = musicVolume,
			};
		}

		public float SoundVolume
		{
			get
			{
				return Math.Min(this.soundVolume, MAX_SOUND_VOLUME);
			}
			set
			{
				// The comparison uses the value before capping, so setting 1.5 twice dispatches
				// both times, because 1.5 differs from the stored 1.
				if (soundVolume != value) {
					soundVolume = Math.Min(value, MAX_SOUND_VOLUME);
					OnModelChanged.Dispatch ();
				}
			}
		}
		public float MusicVolume
		{
			get
			{
				return Math.Min(this.musicVolume, MAX_MUSIC_VOLUME);
			}
			set
			{
				if (musicVolume != value) {
					musicVolume = Math.Min(value, MAX_MUSIC_VOLUME);
					OnModelChanged.Dispatch ();
				}
			}
		}
	}
}
