/*
 * Shows one dialog line as a clickable bubble. Assigning a Dialog swaps the background sprite by
 * line type, and text, size, style and colour pass straight to the StandardText. A click advances
 * through clickAction only when the line offers no choices. ConversationView initialises it and
 * forwards its next button to OnClick.
 */
using System;
using FenbeVex.Audio;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.DialogEngine
{
    public class DialogView : UIView
    {
        [SerializeField] protected StandardText dialogText;
        [Inject] private AudioManager audioManager;
        
        public Action clickAction;

        public Sprite characterDialogSprite;
        public Sprite internalDialogSprite;
        public Sprite contextDialogSprite;

        private Dialog m_myDialog;
        public Dialog myDialog
        {
            get => m_myDialog;
            // Standard lines get the character sprite, internal lines the internal one, and any
            // other type the context sprite. A null dialog leaves the sprite unchanged. Needs an
            // Image on the same object.
            set
            {
                m_myDialog = value;
                var image = GetComponent<Image>();
                if (myDialog != null)
                {
                    if (myDialog.type == DialogTypeEnum.Standard)
                    {
                        image.sprite = characterDialogSprite;
                    }
                    else if(myDialog.type == DialogTypeEnum.Internal)
                    {
                        image.sprite = internalDialogSprite;
                    }
                    else
                    {
                        image.sprite = contextDialogSprite;
                    }
                }
            }
        }

        public string Text
        {
            get => dialogText.text;
            set => dialogText.text = value;
        }

        public int FontSize
        {
            // Truncates the size, so 24.7 reads back as 24.
            get => (int) dialogText.fontSize;
            set => dialogText.fontSize = value;
        }

        public FontStyles FontStyle
        {
            get => dialogText.fontStyle;
            set => dialogText.fontStyle = value;
        }

        public ConversationTypeEnum conversationType { get; set; }

        public Color FontColor
        {
            get => dialogText.color;
            set => dialogText.color = value;
        }
        private void Awake()
        {
            // Injects audioManager on Awake so OnClick can use it.
            this.InjectMono();
        }

        public override void Init()
        {
            base.Init();
            button.onClick.AddListener(OnClick);
        }

        public override void OnClick()
        {
            if (myDialog != null)
            {
                base.OnClick();
                // A line whose outputs include a DialogOption waits for an option to be picked, so
                // the click plays no sound and does not advance.
                var doNotClick = myDialog.outputs.Contains(x => x is DialogOption);
                if (doNotClick == false)
                {
                    audioManager.PlaySound(audioManager.Config.dialogClick);
                    clickAction.Dispatch();
                }
            }
        }
        
        public override void Uninit()
        {
            base.Uninit();
            // Removes every listener on the button, not only the one Init added.
            button.onClick.RemoveAllListeners();
        }
    }
}
