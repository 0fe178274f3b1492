/*
 * Keeps a list of ambient tracks in play, driven by the time provider's once-per-second event. On
 * each tick, every track has its due slots started, its finished sources replayed up to the slot's
 * repeat count, and its stopped sources destroyed, in that order. Init must run first, because it
 * creates the list and hooks the tick. Stopping a track destroys all of its sources at once. All
 * slot timing is kept in whole seconds taken from Time.time.
 */
using System;
using System.Collections.Generic;
using FenbeVex.IoC;
using UnityEngine;
namespace FenbeVex.Audio
{
    public class AmbientSoundPlayer : FenbeVex.IoC.Injectable
    {
        [Inject]
        private AudioManager audioManager;
        [Inject]
        private FenbeVex.Utilities.ITimeProvider timeProvider;
        /// <summary>
        /// One entry per track, matched by reference, so playing the same track twice adds nothing.
        /// </summary>
        private List<AmbientTrackPlayback> playingTracks;
        public void Init()
        {
            playingTracks = new List<AmbientTrackPlayback>();
            timeProvider.OnSecondUpdate += TickEventHandler;
        }
        public void PlayAmbientSound(AmbientTrack track)
        {
            if (!IsPlaying(track))
            {
                // The play head starts one second before the start time, so a slot with no delay
                // falls inside the first tick's window (start - 1, now] and starts on that tick.
                playingTracks.Add(new AmbientTrackPlayback { track = track, startTime = (int)Time.time, playHead = (int)Time.time - 1 });
            }
        }
        public bool IsPlaying(AmbientTrack track)
        {
            return playingTracks.Find(x => x.track == track) != null;
        }
        public AmbientTrackPlayback GetPlayback(AmbientTrack track)
        {
            return playingTracks.Find(x => x.track == track);
        }
        public void StopAmbientSound(AmbientTrack track)
        {
            if (IsPlaying(track))
            {
                var playback = GetPlayback(track);
                // forceAll destroys every source of this track, playing or not, before the entry
                // is dropped.
                RemoveNonPlayingSounds(playback, true);
                playingTracks.Remove(playback);
            }
        }
        private void TickEventHandler(float e)
        {
            // Truncated to whole seconds to match startTime and the slots' integer delays; the
            // event's float argument is not used.
            int now = (int)Time.time;
            foreach (var track in playingTracks)
            {
                CreateNew(track, now);
                RestartNonPlaying(track);
                RemoveNonPlayingSounds(track);
            }
        }
        private void CreateNew(AmbientTrackPlayback pb, int now)
        {
            foreach (var slot in pb.track.slots)
            {
                // A slot starts only on the first tick whose whole second reaches start + startDelay.
                // With a start of 10 and a delay of 3, it starts on the first tick at second 13 or
                // later. Only the first clip is used.
                int due = pb.startTime + slot.startDelay;
                if (pb.playbackList.Find(x => x.slot == slot) == null && due > pb.playHead && due <= now)
                {
                    AudioSource source = audioManager.CreateNewAmientSoundSource(slot.loop);
                    source.clip = slot.clips[0];
                    source.volume = slot.volume;
                    source.Play();
                    pb.playbackList.Add(new PlaybackInfo { slot = slot, source = source, repeatCount = 0 });
                }
            }
            // Moving the play head forward closes the window, so a slot whose due second has
            // passed never starts again, even after its source is destroyed.
            pb.playHead = now;
        }
        private void RestartNonPlaying(AmbientTrackPlayback pb)
        {
            foreach (var sourceInfo in pb.playbackList)
            {
                if (!sourceInfo.source.isPlaying)
                {
                    // repeatCount caps replays at slot.repeat; with the default of 1, a source
                    // that ends is replayed once after startDelay seconds and not again.
                    if (sourceInfo.repeatCount < sourceInfo.slot.repeat)
                    {
                        sourceInfo.repeatCount++;
                        sourceInfo.source.PlayDelayed(sourceInfo.slot.startDelay);
                    }
                }
            }
        }
        public void RemoveNonPlayingSounds(AmbientTrackPlayback pb, bool forceAll = false)
        {
            // Matches are gathered first and removed afterwards, because removing inside the
            // forward loop would shift later items and skip them.
            List<PlaybackInfo> cache = new List<PlaybackInfo>();
            for (int i = 0; i < pb.playbackList.Count; i++)
            {
                if (!pb.playbackList[i].source.isPlaying || forceAll)
                {
                    cache.Add(pb.playbackList[i]);
                }
            }
            for (int i = 0; i < cache.Count; i++)
            {
                UnityEngine.Object.Destroy(cache[i].source);
                pb.playbackList.Remove(cache[i]);
            }
        }
    }
    [Serializable]
    public class AmbientTrack
    {
        public string name;
        public bool loop;
        public AmbientSlot[] slots;
    }
    [Serializable]
    public class AmbientSlot
    {
        public AudioClip[] clips;
        public int startDelay;
        public bool loop;
        public float volume = 0.5f;
        public int repeat = 1;
    }
    public class AmbientTrackPlayback
    {
        public int startTime;
        public int playHead;
        public AmbientTrack track;
        public List<PlaybackInfo> playbackList = new List<PlaybackInfo>();
    }
    public class PlaybackInfo
    {
        public AudioSource source;
        public AmbientSlot slot;
        public int repeatCount;
    }
}
