/*
 * Drives one speech bubble of a dialog scene: it styles the text held by a child DialogView, moves
 * an offset panel, switches the pointer images that tie the bubble to a speaker, and fills a panel
 * of clue previews. Init must run before the other methods. It caches the offset panel, the
 * default font, the width and the padding that SetDefault, SetContext and SetInternal later
 * restore. Every style preset goes through UpdateDialog, which changes size, padding and width
 * only when the matching big-context field is non-zero. Clicks on the next-dialog button are
 * forwarded to DialogView.OnClick, which only reacts while a dialog is assigned.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.UI;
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

namespace Hollywood.Views.DialogSystemViews
{
    public class ConversationView : UIView, IConversationView
    {
        [Header("Panels")]
        [SerializeField]
        public ContentSizeFitter contentSizeFitter;
        [SerializeField]
        protected RectTransform cluePanel;
        [SerializeField]
        protected Button nextDialogButton;
        [SerializeField]
        public Transform optionsPanel;
        [SerializeField]
        protected StandardText characterNameText;
        [SerializeField]
        protected GameObject dialogOptionButtonPrefab;
        [SerializeField]
        public DialogView dialogView;

        [Header("Colors")]

        [SerializeField]
        protected Color contextMessageTextColor;
    
        [SerializeField]
        protected Color internalMessageTextColor;

        [Header("Fonts")]
        [SerializeField]
        protected FontStyles contextFontStyle;

        [SerializeField]
        protected FontStyles internalMessageFontStyle;

        [SerializeField]
        protected int bigContextFontSize;

        [SerializeField]
        [Header("Styling")]
        protected float bigContextWidth;

        [SerializeField]
        protected int bigContextPaddingLeft;

        [SerializeField]
        protected int bigContextPaddingRight;

        /// <summary>
        /// Pointer images come in left and right pairs plus a middle one. The L image drives
        /// visibility checks for the optional object pair, so objectPointerR is assumed present
        /// whenever objectPointerL is.
        /// </summary>
        [SerializeField]
        [Header("Pointers")]
        private Image pointerL;
        [SerializeField]
        private Image pointerR;
        [SerializeField]
        private Image pointerM;
        [SerializeField]
        private Image thoughtPointerL;
        [SerializeField]
        private Image thoughtPointerR;
        [SerializeField]
        private Image thoughtPointerM;

        [SerializeField]
        private Image objectPointerL;
        [SerializeField]
        private Image objectPointerR;

        [Inject]
        private ILogger logger;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private ILocalizationManager localization;

        /// <summary>
        /// Defaults captured once in Init from the DialogView and its HorizontalLayoutGroup; the
        /// Set* presets copy them back.
        /// </summary>
        protected int defaultFontSize;
        protected float defaulttWidth;
        protected int defaultPaddingLeft;
        protected int defaultPaddingRight;
        protected Color defaultFontColor;
        protected FontStyles defaultFontStyle;
        /// <summary>
        /// Colour saved by SetTransparent for ResetColor. It starts as (0,0,0,0), so ResetColor
        /// before any SetTransparent makes the text invisible.
        /// </summary>
        protected Color currentFontColor;
        /// <summary>
        /// First child of this transform, cached in Init. SetOffset moves it and UpdateDialog
        /// resizes its width.
        /// </summary>
        private RectTransform offsetPanel;
        private Vector3 initOffsetPanelPos;

        public Vector2 InitOffsetPanelPos
        {
            get { return initOffsetPanelPos; }
        }

        public bool Activate
        {
            // activeInHierarchy, so this is false when any parent is inactive, even if this object
            // itself is active.
            get { return gameObject.activeInHierarchy; }
        }

        public string Text
        {
            get { return dialogView.Text; }
            set { dialogView.Text = value; }
        }

        public Color FontColor
        {
            get { return dialogView.FontColor; }
        }

        public ConversationTypeEnum ConversationType
        {
            set { dialogView.conversationType = value; }
        }

        public Transform Parent
        {
            get { return transform.parent; }
            set { transform.SetParent(value); }
        }

        public bool ContentSizeFitterEnabled
        {
            set
            {
                // A view without a ContentSizeFitter ignores the setting instead of throwing.
                if (contentSizeFitter == null)
                {
                    return;
                }
                contentSizeFitter.enabled = value;
            }
        }

        public Transform OptionsPanel
        {
            get { return optionsPanel; }
        }

        public RectTransform DialogViewRectTransform
        {
            // Unity's overloaded bool test, so a destroyed DialogView also yields null here.
            get { return dialogView ? dialogView.GetComponent<RectTransform>() : null; }
        }

        public Dialog MyDialog { set { dialogView.myDialog = value; } }

        public Action ClickAction {get=>dialogView.clickAction; set=>dialogView.clickAction = value; }

        public override void Init()
        {
            base.Init();
            // Starts hidden. Show and Hide only toggle Active.
            Hide();
            // Precondition: child 0 must be the offset panel with a RectTransform. Its starting
            // anchored position is kept for InitOffsetPanelPos.
            offsetPanel = transform.GetChild(0).GetComponent<RectTransform>();
            initOffsetPanelPos = offsetPanel.anchoredPosition;
            // Option buttons under the panel start inactive.
            foreach (Transform t in optionsPanel)
            {
                t.gameObject.SetActive(false);
            }
            dialogView.Init();
            // The lambda reads dialogView on each click, so the click goes to whatever DialogView
            // is assigned at that moment.
            nextDialogButton.onClick.AddListener(()=>dialogView.OnClick());
            defaultFontSize = dialogView.FontSize;
            defaultFontStyle = dialogView.FontStyle;
            defaultFontColor = dialogView.FontColor;
            // The default width is read from this view's own RectTransform, while UpdateDialog
            // writes widths to offsetPanel.
            defaulttWidth = transform.GetComponent<RectTransform>().sizeDelta.x;
            {
                // Precondition: the DialogView carries a HorizontalLayoutGroup. UpdateDialog
                // relies on it as well.
                var horizontalLayoutGroup = dialogView.GetComponent<HorizontalLayoutGroup>();
                defaultPaddingLeft = horizontalLayoutGroup.padding.left;
                defaultPaddingRight = horizontalLayoutGroup.padding.right;
            }
        }

        protected override void OnDestroy()
        {
            // Removes every listener on the button, not just the one added in Init.
            nextDialogButton.onClick.RemoveAllListeners();
            base.OnDestroy();
        }

        public void SetTransparent()
        {
            // Call once before ResetColor. A second call would save the already transparent colour
            // and the original would be lost.
            currentFontColor = dialogView.FontColor;
            dialogView.FontColor = new Color(0, 0, 0, 0);
        }
        
        public void ResetColor()
        {
            dialogView.FontColor = currentFontColor;
        }

        public void SetContext()
        {
            // Unlike the other presets, this keeps the current offset.
            UpdateDialog(defaultPaddingLeft, defaultPaddingRight, defaulttWidth, defaultFontSize, contextFontStyle, contextMessageTextColor);
        }

        public void SetBigContext()
        {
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

        public void SetPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        /// <summary>
        /// Offset is relative to the panel's anchors. The three presets other than SetContext reset
        /// it to zero.
        /// </summary>
        public void SetOffset(Vector2 offset)
        {
            offsetPanel.anchoredPosition = new Vector3(offset.x, offset.y, initOffsetPanelPos.z);
        }

        public Vector2 GetOffset()
        {
            return offsetPanel.anchoredPosition;
        }

        public void EnablePokerScenePointer(Dialog dialog)
        {
            // Side pointers are always hidden here. Only a middle pointer can remain.
            pointerL.gameObject.SetActive(false);
            pointerR.gameObject.SetActive(false);
            thoughtPointerL.gameObject.SetActive(false);
            thoughtPointerR.gameObject.SetActive(false);
            if (objectPointerL != null)
            {
                objectPointerL.gameObject.SetActive(false);
                objectPointerR.gameObject.SetActive(false);
            }
            // Context and BigContext show no pointer, Internal shows the thought pointer, and any
            // other type shows the speech pointer.
            bool isContext = dialog.type == DialogTypeEnum.Context || dialog.type == DialogTypeEnum.BigContext;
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

        public void DisablePokerScenePointer()
        {
            pointerM.gameObject.SetActive(false);
            thoughtPointerM.gameObject.SetActive(false);
        }

        public void SetPointer(Dialog dialog, bool left, TextAnchor characterNameAnchor, bool visible = true)
        {
            // At most one image of a pair is active: left && visible and !left && visible can
            // never both be true. With visible false, the whole pair is off. The middle pointers
            // are not touched.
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
                // Speakers flagged isObject use the object pointers. A view without them shows no
                // side pointer for such speakers.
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
                        objectPointerR.gameObject.SetActive (false);
                    }
                    pointerL.gameObject.SetActive(left && visible);
                    pointerR.gameObject.SetActive(!left && visible);
                }
            }
        }

        public void SetName(string characterName, bool visible = true)
        {
            // The name label is optional. Without it the call does nothing.
            if (characterNameText != null)
            {
                characterNameText.gameObject.SetActive(visible);
                characterNameText.text = characterName;
            }
        }

        public void SetDialogViewActive(bool value)
        {
            dialogView.Active = value;
        }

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
        /// Fills up to 4 clue cells. Cell i shows clue i. Cells beyond the list, and cells whose
        /// entry is null, are deactivated. Clues are shown only for plain dialogs.
        /// </summary>
        public void InitClues(Dialog dialog)
        {

            // Only plain dialogs carry clues. For any other type, clues is null and cluesCount is
            // 0, so all four cells are deactivated.
            List<GameResourceConfig> clues = dialog.dialogType == DialogType.Dialog ? dialog.clueReferences : null;
            var keepShowingIfTheSameClue = false;
            var currentCluesOnConversation = cluePanel.GetComponentsInChildren<ICluePreview>();
            // Before the cells are refilled, the existing previews are checked. If any of them
            // already shows a clue from the new list, the panel stays visible; otherwise it is
            // hidden until ShowClues. The return only ends the current lambda call, not the loop.
            currentCluesOnConversation.ForEach(x =>
            {
                if (clues?.Contains(x.Clue)??false)
                {
                    keepShowingIfTheSameClue = true;
                    return;
                }
            });
            var maxSizeOfCluesPanel = 4;
            var cluesCount = clues?.Count ?? 0;
            // Precondition: cluePanel has at least four children, because GetChild(i) is called
            // for i = 0..3. Example: with three clues, cells 0 to 2 are filled and cell 3 is
            // deactivated.
            for (var i = 0; i < maxSizeOfCluesPanel; i++)
            {
                var cell = cluePanel.GetChild(i);
                if (i < cluesCount)
                {
                    var clueConfig = clues[i];
                    if (clueConfig == null)
                    {
                        logger.LogWarning(GetType().Name, "cannot find clue for dialog: " + dialog.name);
                        cell.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Existing previews are reused. A new one is created in the cell through
                        // the widget manager and injected only when the cell has none.
                        var clueView = cell.GetComponentInChildren<ICluePreview>();
                        if (clueView==null)
                        {
                            clueView = widgetManager.ShowByInterface<ICluePreview>(cell);
                            clueView.Inject();
                        }
                        clueView.SetData(clueConfig, false);
                        cell.gameObject.SetActive(true);
                    }
                }
                else
                {
                    cell.gameObject.SetActive(false);
                }
            }

            // The panel's visibility is set after the cells are filled, from the check made before
            // them.
            cluePanel.gameObject.SetActive(keepShowingIfTheSameClue);
        }

        public void ShowClues()
        {
            cluePanel.gameObject.SetActive(true);
        }

        void UpdateDialog(int paddingLeft, int paddingRight, float width, int fontSize, FontStyles fontStyle, Color color)
        {
            // Each guard tests the big-context field, not the passed value. If a big-context
            // setting is 0, no preset changes that property, so it keeps its prefab value. Style
            // and colour are always applied.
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
                // Only the width changes. The height of the offset panel is kept.
                offsetPanel.sizeDelta = new Vector2(width, offsetPanel.sizeDelta.y);
            }
        }
    }
}
