/*
 * Toggle that keeps its background sprite, icon sprite and label color in step with its on and
 * interactable states, and plays a click sound when a click turns it on. Start hooks the redraw to
 * value changes and draws once. DoStateTransition redraws when the state settles to Normal or
 * Disabled. The audio manager and the default click sound are looked up lazily and cached in
 * fields.
 */
using FenbeVex.Audio;
using FenbeVex.IoC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UnityEngine.UI.Selectable;

namespace FenbeVex.UI
{
    [ExecuteInEditMode]
    public class ToggleButton : Toggle, Injectable
    {
        [Header("Sound")]
        [SerializeField] public AudioClip clickSound;

        [SerializeField] public bool clickDefaultSound = true;

        [SerializeField] StandardText label;

        [Header("Background Sprite")]
        [SerializeField] public Sprite sprite;
        [SerializeField] public Sprite selectedSprite;
        [SerializeField] public Sprite disabledSprite;

        [SerializeField]
        [Header("Icon Sprite")]
        Image iconComponent;

        [SerializeField] public Sprite selectedIcon;
        [SerializeField] public Sprite notSelectedIcon;
        [SerializeField] public Sprite disabledIcon;

        [Header("Text Colors")]
        [SerializeField] Color textColorNormal = Color.white;
        [SerializeField] Color textColorSelected = Color.white;
        [SerializeField] Color textColorDisabled = Color.white;

        AudioManager audioManager;

        override protected void Start()
        {
            base.Start();
            onValueChanged.AddListener(x => ChangeImages());
            ChangeImages();
        }

        override protected void OnDestroy()
        {
            base.OnDestroy();
            onValueChanged.RemoveListener(x => ChangeImages());
        }

        public override void OnPointerClick(PointerEventData evt)
        {
            // This value is captured before the base call, which toggles isOn, so the sound plays
            // only when an interactable toggle that was off gets clicked.
            bool value = interactable && !isOn;
            base.OnPointerClick(evt);

            if (value)
                AudioManager.PlaySound(ClickSound, false);
        }

        AudioManager AudioManager
        {
            get
            {
                if(audioManager == null)
                    audioManager = this.Resolve<AudioManager>();
                return audioManager;
            }
        }

        AudioClip ClickSound
        {
            get
            {
                // When no clip is set and the default is allowed, the configured click sound is
                // copied into clickSound so later clicks skip the lookup; with no config the
                // result stays null.
                if(clickSound == null && clickDefaultSound)
                {
                    var audioConfig = AudioManager.Config;
                    if(audioConfig != null)
                        clickSound = audioConfig.clickSound;
                }
                return clickSound;
            }
        }

        void ChangeImages()
        {
            // A non-interactable toggle shows the disabled sprites and color whatever isOn is.
            if (interactable)
            {
                if (iconComponent != null)
                    iconComponent.sprite = isOn ? selectedIcon : notSelectedIcon;

                if (image != null)
                    image.sprite = isOn ? selectedSprite : sprite;

                SetLabelColor(isOn ? textColorSelected : textColorNormal);
            }
            else
            {
                if (iconComponent != null)
                    iconComponent.sprite = disabledIcon;

                if (image != null)
                    image.sprite = disabledSprite;

                SetLabelColor(textColorDisabled);
            }

            // The icon object is hidden whenever the chosen sprite is null, for example when the
            // toggle is interactable and off and no notSelectedIcon is set.
            if (iconComponent != null)
                iconComponent.gameObject.SetActive(iconComponent.sprite != null);
        }

        void SetLabelColor(Color color)
        {
            if (label == null) return;
            label.color = color;
            label.UpdateFontAsset();
        }

        Selectable.SelectionState lastState;
        override protected void DoStateTransition(Selectable.SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);

            // A redraw happens only when the state settles into Normal or Disabled, and only if
            // that differs from the last such state. lastState starts at the enum default, so
            // Start supplies the first draw.
            if (state == SelectionState.Normal || state == SelectionState.Disabled)
            {
                if (lastState != state)
                {
                    lastState = state;
                    ChangeImages();
                }
            }
        }
    }
}
