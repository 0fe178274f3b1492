/*
 * Button that plays a click sound through an AudioManager before the normal click handling runs.
 * The manager is resolved lazily and cached. When no clip is assigned and clickDefaultSound is
 * true, the clip is taken from the manager's config.
 */
using FenbeVex.Audio;
using FenbeVex.IoC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FenbeVex.UI
{
    public class ExtendedButton : Button, Injectable
    {
        [SerializeField]
        public AudioClip clickSound;
        private AudioManager audioManager;

        [SerializeField]
        public bool clickDefaultSound = true;

        public override void OnPointerClick(PointerEventData evt)
        {
            // A sound plays only when the button is interactable and both the manager and a clip
            // are available; the click itself is always passed on.
            if(interactable && AudioManager != null && ClickSound != null)
            {
                AudioManager.PlaySound(ClickSound, false);
            }
            base.OnPointerClick (evt);
        }

        public AudioManager AudioManager
        {
            get
            { 
                if (audioManager == null)
                {
                    // While resolving fails, each access tries again.
                    this.TryToResolve(out audioManager);
                }

                return audioManager;
            }
        }

        public AudioClip ClickSound
        {
            get
            {
                if (clickSound == null && clickDefaultSound)
                {
                    if (AudioManager != null)
                    {
                        var config = AudioManager.Config;
                        if (config != null)
                        {
                            // The default clip is written into clickSound, so later calls reuse it
                            // even if the config changes.
                            clickSound = AudioManager.Config.clickSound;
                        }
                    }
                }
                return clickSound;
            }
        }
    }

}
