/*
 * The text box of one dialog line, holding the text component and choosing its background sprite
 * from the assigned dialog's type. Dependencies are injected in Awake. Init subscribes OnClick to
 * the button and Uninit removes its listeners. A click plays the dialog click sound and dispatches
 * clickAction, but only while myDialog is non-null.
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

namespace Hollywood.Views.DialogSystemViews
{
    public class DialogView : UIView, IDialogView
    {
        [Inject] private AudioManager audioManager;

        public Action clickAction;
        public Sprite characterDialogSprite;
        public Sprite internalDialogSprite;
        public Sprite contextDialogSprite;

        [SerializeField]
        protected StandardText dialogText;

        private Dialog m_myDialog;

        public Dialog myDialog
        {
            get { return m_myDialog; }
            // The sprite changes only when a non-null dialog is set. Setting null keeps the
            // previous sprite. Any type other than Standard or Internal uses the context sprite.
            set
            {
                m_myDialog = value;
                var image = GetComponent<Image>();
                if (myDialog != null)
                {
                    switch (myDialog.type)
                    {
                        case DialogTypeEnum.Standard:
                            image.sprite = characterDialogSprite;
                            break;
                        case DialogTypeEnum.Internal:
                            image.sprite = internalDialogSprite;
                            break;
                        default:
                            image.sprite = contextDialogSprite;
                            break;
                    }
                }
            }
        }

        public string Text
        {
            get { return dialogText.text; }
            set { dialogText.text = value; }
        }

        public int FontSize
        {
            // TextMeshPro sizes are floats. The cast truncates, so a size of 23.7 reads back as
            // 23.
            get { return (int)dialogText.fontSize; }
            set { dialogText.fontSize = value; }
        }

        public FontStyles FontStyle
        {
            get { return dialogText.fontStyle; }
            set { dialogText.fontStyle = value; }
        }

        public Color FontColor
        {
            get { return dialogText.color; }
            set { dialogText.color = value; }
        }

        public ConversationTypeEnum conversationType { get; set; }

        public override void Init()
        {
            base.Init();
            button.onClick.AddListener(OnClick);
        }

        private void Awake()
        {
            // Injection runs in Awake so audioManager is set before any click can reach OnClick.
            this.InjectMono();
        }

        public override void OnClick()
        {
            // With no dialog assigned, clicks are ignored entirely: no base handling, sound or
            // action.
            if (myDialog != null)
            {
                base.OnClick();
                audioManager.PlaySound(audioManager.Config.dialogClick);
                clickAction.Dispatch();
            }
        }

        public override void Uninit()
        {
            base.Uninit();
            // Clears every listener on the button, including any added outside Init.
            button.onClick.RemoveAllListeners();
        }
    }
}
