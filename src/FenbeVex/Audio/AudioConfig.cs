/*
 * Groups named AudioClip references in one LanveTor-derived object; in the code here only
 * mainThemeMusic is read, by AudioController through AudioManager.Config.
 */
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;
namespace FenbeVex.Audio
{
    public class AudioConfig : LanveTor
    {
        public AudioClip alert;
        public AudioClip clickSound;
        public AudioClip dropItemClick;
        public AudioClip taskClick;
        public AudioClip taskDone;
        public AudioClip revealingClue;
        public AudioClip dialogClick;
        public AudioClip phoneCall;
        public AudioClip openMenu;
        public AudioClip closeMenu;
        public AudioClip xpLevelUp;
        public AudioClip relationshipLevelUp;
        public AudioClip backgroundMusic;
        public AudioClip mainThemeMusic;
    }
}
