/*
 * Drives one speech-bubble view of a conversation. It wraps a DialogView and restyles it for
 * context, big-context, internal or plain lines. The bubble is placed by a world position plus an
 * offset on its first child panel, and pointer images tie it to a speaker or object. It also fills
 * up to four clue slots. Init must run before anything else, because it caches the offset panel
 * and the default font, colour, width and padding that SetDefault and SetContext restore later.
 * Its next button forwards clicks to the DialogView, which decides whether the conversation
 * advances.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.DataStructures;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Game.Clues;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.DialogEngine
{
    /// <summary>
    /// Base class for conversation views
    /// </summary>
    public class ConversationView : UIView
    {
        [Header("Panels")] 
        [SerializeField] public ContentSizeFitter contentSizeFitter;
        /// <summary>
        /// Holds the clue slots. InitClues reads its first four children by index, so it needs at
        /// least four.
        /// </summary>
        [SerializeField] protected RectTransform cluePanel;
        [SerializeField] protected Button nextDialogButton;
        [SerializeField] public Transform optionsPanel;
        [SerializeField] protected StandardText characterNameText;
        [SerializeField] protected GameObject dialogOptionButtonPrefab;
        [SerializeField] public DialogView dialogView;
        [Header("Colors")] 
        [SerializeField] protected Color contextMessageTextColor;
        [SerializeField] protected Color internalMessageTextColor;

        [Header("Fonts")] 
        [SerializeField] protected FontStyles contextFontStyle;
        [SerializeField] protected FontStyles internalMessageFontStyle;
        /// <summary>
        /// If this is zero, UpdateDialog never writes the font size in any mode.
        /// </summary>
        [SerializeField] protected int bigContextFontSize;
        
        /// <summary>
        /// The same holds for width and each padding side: a zero big-context value here stops
        /// UpdateDialog from writing that layout value in every mode, not only in big context.
        /// </summary>
        [Header("Styling")] 
        [SerializeField] protected float bigContextWidth;
        [SerializeField] protected int bigContextPaddingLeft;
        [SerializeField] protected int bigContextPaddingRight;
        
        [Header("Pointers")]
        [SerializeField] private Image pointerL;
        [SerializeField] private Image pointerR;
        [SerializeField] private Image pointerM;
        [SerializeField] private Image thoughtPointerL;
        [SerializeField] private Image thoughtPointerR;
        [SerializeField] private Image thoughtPointerM;
        /// <summary>
        /// Optional. Both pointer methods test only objectPointerL for null before touching either
        /// object pointer, so assign both or neither.
        /// </summary>
        [SerializeField] private Image objectPointerL;
        [SerializeField] private Image objectPointerR;
        
        [Inject] private ILogger logger;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private ILocalizationManager localization;


        /// <summary>
        /// Captured in Init from the DialogView and its layout as found in the scene, so SetDefault
        /// can undo any styling applied later.
        /// </summary>
        protected int defaultFontSize;
        protected float defaulttWidth;
        protected int defaultPaddingLeft;
        protected int defaultPaddingRight; 
        protected Color defaultFontColor;
        protected FontStyles defaultFontStyle;
        /// <summary>
        /// Colour saved by SetTransparent for ResetColor. Before any SetTransparent it holds the
        /// default Color, which is fully transparent black.
        /// </summary>
        protected Color currentFontColor;

        /// <summary>
        /// First child of this view. Its anchored position is the bubble's offset, and its width is
        /// what UpdateDialog resizes.
        /// </summary>
        private RectTransform offsetPanel;
        private Vector3 initOffsetPanelPos;
        public Vector2 InitOffsetPanelPos => initOffsetPanelPos;

        /// <summary>
        /// True only when the object is active in the hierarchy, so an inactive parent also makes
        /// it false.
        /// </summary>
        public bool Activate => gameObject.activeInHierarchy;

        public override void Init()
        {
            base.Init();
            Hide();
            // Requires at least one child; GetChild throws otherwise.
            offsetPanel = transform.GetChild(0).GetComponent<RectTransform>();
            initOffsetPanelPos = offsetPanel.anchoredPosition;
            foreach (Transform child in optionsPanel)
            {
                child.gameObject.SetActive(false);
            }
            
            // DialogView.Init adds its own click listener, so initialising it again elsewhere
            // would register OnClick twice.
            dialogView.Init();
            // Clicks on the next button go through the same OnClick check as clicks on the bubble
            // itself, so lines with options are not skipped either way.
            nextDialogButton.onClick.AddListener(() => { dialogView.OnClick(); });
            
            // cache default value 
            defaultFontSize = dialogView.FontSize;
            defaultFontStyle = dialogView.FontStyle;
            defaultFontColor = dialogView.FontColor;

            // The default width comes from this view's own RectTransform, while UpdateDialog
            // writes widths to the offset panel.
            defaulttWidth = transform.GetComponent<RectTransform>().sizeDelta.x;
            // The DialogView must carry a HorizontalLayoutGroup. Its padding is cached here and
            // rewritten by UpdateDialog.
            HorizontalLayoutGroup horizontalLayoutGroup = dialogView.GetComponent<HorizontalLayoutGroup>();
            defaultPaddingLeft = horizontalLayoutGroup.padding.left;
            defaultPaddingRight = horizontalLayoutGroup.padding.right;
        }
        
        public string Text
        {
            get => dialogView.Text;
            set => dialogView.Text = value;
        }

        public void SetDialogPriority(Priority priority)
        {
            dialogView.SetPriority();
        }

        public Color FontColor => dialogView.FontColor;

        /// <summary>
        /// Hides the text through zero alpha without clearing it, saving the current colour first.
        /// Calling it twice in a row saves the transparent colour, so ResetColor then stays
        /// transparent.
        /// </summary>
        public void SetTransparent()
        {
            currentFontColor = dialogView.FontColor;
            dialogView.FontColor = new Color(0, 0, 0, 0);
        }

        public void ResetColor()
        {
            dialogView.FontColor = currentFontColor;
        }

        /// <summary>
        /// Context styling with default size, width and padding. Unlike the other modes, it leaves
        /// the current offset in place.
        /// </summary>
        public void SetContext()
        {
            UpdateDialog(defaultPaddingLeft, defaultPaddingRight, defaulttWidth, defaultFontSize, contextFontStyle, contextMessageTextColor);
        }

        public void SetBigContext()
        {
            // Uses the big-context padding, width and font size, and moves the panel back to zero
            // offset.
            UpdateDialog(bigContextPaddingLeft, bigContextPaddingRight, bigContextWidth, bigContextFontSize, contextFontStyle, contextMessageTextColor);
            SetOffset(Vector2.zero);
        }

        public void SetInternal()
        {
            UpdateDialog(defaultPaddingLeft, defaultPaddingRight, defaulttWidth, defaultFontSize, internalMessageFontStyle, internalMessageTextColor);
            SetOffset(Vector2.zero);
        }
        
        public void SetDefault()
        {
            UpdateDialog(defaultPaddingLeft, defaultPaddingRight, defaulttWidth, defaultFontSize, defaultFontStyle, defaultFontColor);
            SetOffset(Vector2.zero);
        }

        /// <summary>
        /// Style and colour are always written. Font size, each padding side and width are written
        /// only when the matching big-context setting is nonzero. For example, with bigContextWidth
        /// 0 the panel keeps whatever width it had, even in SetDefault.
        /// </summary>
        private void UpdateDialog(int paddingLeft, int paddingRight, float width, int fontSize, FontStyles fontStyle, Color color)
        {
            if (bigContextFontSize != 0)
            {
                dialogView.FontSize = fontSize;
            }
            dialogView.FontStyle = fontStyle;
            dialogView.FontColor = color;

            var horizontalLayoutGroup = dialogView.GetComponent<HorizontalLayoutGroup>();
            if (bigContextPaddingLeft != 0)
            {
                horizontalLayoutGroup.padding.left = paddingLeft;
            }
            if (bigContextPaddingRight != 0)
            {
                horizontalLayoutGroup.padding.right = paddingRight;
            }
            if (bigContextWidth != 0)
            {
                offsetPanel.sizeDelta = new Vector2(width, offsetPanel.sizeDelta.y);
            }
        }

        public void SetPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        /// <summary>
        /// Takes x and y from the argument and keeps the z captured at Init.
        /// </summary>
        public void SetOffset(Vector2 offset)
        {
            offsetPanel.anchoredPosition = new Vector3(offset.x, offset.y, initOffsetPanelPos.z);
        }
        
        public Vector2 GetOffset()
        {
            return offsetPanel.anchoredPosition;
        }

        /// <summary>
        /// Hides all side pointers and picks the middle one by line type: none for context or big
        /// context, the thought pointer for internal lines, and the speech pointer for every other
        /// type.
        /// </summary>
        public void EnablePokerScenePointer(Dialog dialog)
        {
            pointerL.gameObject.SetActive(false);
            pointerR.gameObject.SetActive(false);
            thoughtPointerL.gameObject.SetActive(false);
            thoughtPointerR.gameObject.SetActive(false);
            if (objectPointerL != null)
            {
                objectPointerL.gameObject.SetActive(false);
                objectPointerR.gameObject.SetActive(false);
            }
            var isContext = dialog.type == DialogTypeEnum.Context || dialog.type == DialogTypeEnum.BigContext;
            if (isContext)
            {
                thoughtPointerM.gameObject.SetActive(false);
                pointerM.gameObject.SetActive(false);
            }
            else if (dialog.type == DialogTypeEnum.Internal)
            {
                thoughtPointerM.gameObject.SetActive(true);
                pointerM.gameObject.SetActive(false);
            }
            else
            {
                thoughtPointerM.gameObject.SetActive(false);
                pointerM.gameObject.SetActive(true); 
            }
        }

        /// <summary>
        /// Side pointers are left as they are.
        /// </summary>
        public void DisablePokerScenePointer()
        {
            pointerM.gameObject.SetActive(false);
            thoughtPointerM.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows at most one side pointer, and none when visible is false. Internal lines get the
        /// thought pointer, speakers marked as objects get the object pointer, and all others get
        /// the speech pointer. left picks the left or right image, and the middle pointers are not
        /// touched.
        /// </summary>
        public void SetPointer(Dialog dialog, bool left, TextAnchor characterNameAnchor, bool visible = true)
        {
            if (dialog.type == DialogTypeEnum.Internal)
            {
                if (objectPointerL != null)
                {
                    objectPointerL.gameObject.SetActive(false);
                    objectPointerR.gameObject.SetActive(false);
                }
                pointerL.gameObject.SetActive(false);
                pointerR.gameObject.SetActive(false);
                thoughtPointerL.gameObject.SetActive(left && visible);
                thoughtPointerR.gameObject.SetActive(!left && visible);
            }
            else
            {
                thoughtPointerL.gameObject.SetActive(false);
                thoughtPointerR.gameObject.SetActive(false);
                // A null character falls through to the plain speech pointer.
                if (dialog.character != null && dialog.character.isObject)
                {
                    pointerL.gameObject.SetActive(false);
                    pointerR.gameObject.SetActive(false);
                    
                    if (objectPointerL != null)
                    {
                        objectPointerL.gameObject.SetActive(left && visible);
                        objectPointerR.gameObject.SetActive(!left && visible);
                    }
                }
                else
                {
                    if (objectPointerL != null)
                    {
                        objectPointerL.gameObject.SetActive(false);
                        objectPointerR.gameObject.SetActive(false);
                    }
                    pointerL.gameObject.SetActive(left && visible);
                    pointerR.gameObject.SetActive(!left && visible);
                }
            }

            // The name label is optional. It shows the localised character name only when there is
            // a character and visible is true, and it is emptied when there is no character.
            if (characterNameText != null)
            {
                characterNameText.gameObject.SetActive(dialog.character != null && visible);
                characterNameText.text = dialog.character != null ? localization.Get(dialog.character.characterName) : string.Empty;
            }
        }
        
        /// <summary>
        /// Empty here, so subclasses can override it with their own start logic.
        /// </summary>
        public virtual void StartConversation()
        {
            
        }
        
        public override void Show()
        {
            Active = true;
        }

        public override void Hide()
        {
            Active = false;
        }

        /// <summary>
        /// Only dialogs of DialogType.Dialog contribute clues; any other type hides every slot and
        /// the panel.
        /// </summary>
        internal void InitClues(Dialog dialog)
        {
            var clues = dialog.dialogType == DialogType.Dialog ? dialog.clueReferences : null;
            var keepShowingIfTheSameClue = false;
            
            // Read before the slots are refilled, so it compares against what the previous dialog
            // left showing. GetComponentsInChildren skips inactive objects, so hidden slots do not
            // count. The panel stays on only on such a match; otherwise ShowClues must turn it on.
            var existingClues = cluePanel.GetComponentsInChildren<ICluePreview>();
            existingClues.ForEach(x =>
            {
                if (clues != null && clues.Contains(x.Clue))
                {
                    keepShowingIfTheSameClue = true;
                }
            });
            
            // References beyond the fourth are ignored. Example: with two clues, slots 0 and 1 are
            // filled and shown, and slots 2 and 3 are hidden.
            var maxClues = 4;
            var clueCount = clues != null ? clues.Count : 0;
            for (var i = 0; i < maxClues; i++)
            {
                var cluePanelChild = cluePanel.GetChild(i);
                if (i < clueCount)
                {
                    var clue = clues[i];
                    // A null entry hides its slot and logs a warning instead of failing.
                    if (clue == null)
                    {
                        logger.LogWarning(GetType().Name, "cannot find clue for dialog: " + dialog.name);
                        cluePanelChild.gameObject.SetActive(false);
                    }
                    else
                    {
                        var cluePreview = cluePanelChild.GetComponentInChildren<ICluePreview>();
                        // A preview widget is created the first time a slot is used and reused on
                        // later calls.
                        if (cluePreview == null)
                        {
                            cluePreview = widgetManager.AddByInterface<ICluePreview>(cluePanelChild) as ICluePreview;
                            cluePreview.Inject();
                        }
                        cluePreview.SetData(clue);
                        cluePanelChild.gameObject.SetActive(true);
                    }
                }
                else
                {
                    cluePanelChild.gameObject.SetActive(false);
                }
            }
            
            cluePanel.gameObject.SetActive(keepShowingIfTheSameClue);
        }

        internal void ShowClues()
        {
            // Turns the panel on whichever slots are active.
            cluePanel.gameObject.SetActive(true);
        }
    }
}
