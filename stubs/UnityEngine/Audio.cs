// Stand-in for the engine's audio (AudioSource, AudioClip, AudioListener, UnityEngine.Audio.AudioMixer): plain playing state, no sound.
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded,
        Loading,
        Loaded,
        Failed
    }

    public partial class AudioClip : Object
    {
        public float length;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }

        public bool UnloadAudioData()
        {
            loadState = AudioDataLoadState.Unloaded;
            return true;
        }
    }

    // A clip plays for its length (or forever when looping) from the time it starts, counted on the unscaled clock.
    public partial class AudioSource : Behaviour
    {
        float startedAt = float.MaxValue;
        bool playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        public bool isPlaying
        {
            get { return playing && clip != null && Time.unscaledTime >= startedAt && (loop || Time.unscaledTime - startedAt < clip.length); }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            playing = true;
            if (clip != null) clip.LoadAudioData();
            startedAt = Time.unscaledTime + delay;
        }

        public void Stop() { playing = false; }
    }

    public partial class AudioListener : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
    }
}
