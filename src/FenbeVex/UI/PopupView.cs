using System;
using System.Collections.Generic;
using FenbeVex.Core.UI;
using FenbeVex.Utilities;
using Hollywood.Views.UI;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.UI
{
    /// <summary>
    /// Base of the popups that PopUpManager shows. Show completes at the end of the frame it is shown in; Hide raises OnHide
    /// (the manager lets go of the popup), then HideComplete raises OnHideComplete, then the view
    /// is hidden as a UIView.
    /// </summary>
    public class PopupView : UIView, IPopUpView
    {
        /// <summary>
        /// Objects with this tag stay clickable while other popups block input.
        /// </summary>
        protected const string SYSTEM_TAG = "AlwaysClickable";

        [SerializeField]
        protected StandardText headerText;

        [SerializeField]
        protected PopupBackButtonType backButtonType = PopupBackButtonType.Close;

        [SerializeField]
        protected PopupHeaderWidget popupHeaderWidget;

        [SerializeField]
        protected UIView popupNextButtonWidget;

        /// <summary>
        /// The panel that holds the next-button widget.
        /// </summary>
        public Transform popupNextButtonWidgetPanel;

        [SerializeField]
        protected Button okButton;

        [SerializeField]
        protected Button closeButton;

        [SerializeField]
        private bool fullScreen;

        [SerializeField]
        private List<CustomPopupRef> customPopupRefs = new List<CustomPopupRef>();

        protected bool closingStarted;

        public Action<IPopUpView> OnHideComplete { get; set; }
        public Action CloseClickAction { get; set; }

        public event Action OnHide;
        public event Action OnShowComplete;
        public event Action<bool> OnShowOrHideAnimated;
        public event Action<bool> InvisibleBlockerEvent;

        protected bool isShowCompleted;

        public bool IsShowCompleted
        {
            get { return isShowCompleted; }
        }

        /// <summary>
        /// Set when the player confirms the popup with its OK button.
        /// </summary>
        public bool completed { get; protected set; }

        public bool FullScreen
        {
            get { return fullScreen; }
        }

        public PopupBackgroundView backgroundView { get; set; }

        public virtual PopupBackButtonType BackButtonType
        {
            get { return backButtonType; }
            set { backButtonType = value; }
        }

        public virtual bool AlwaysClickablePopup
        {
            get { return gameObject.tag == SYSTEM_TAG; }
            set { transform.ForAllChildren(x => x.tag = SYSTEM_TAG); }
        }

        public override void Init()
        {
            base.Init();
            if (okButton != null)
            {
                okButton.onClick.AddListener(OkButtonClicked);
            }
            if (closeButton != null)
            {
                closeButton.onClick.AddListener(CloseButtonClicked);
            }
        }

        /// <summary>
        /// Builds the header and next-button widgets that the subclass asks for.
        /// </summary>
        public override void EditorUpdateWidgets()
        {
            base.EditorUpdateWidgets();
            UpdateHeaderWidget();
            UpdateNextButtonWidget();
        }

        public override void Uninit()
        {
            base.Uninit();
            if (okButton != null)
            {
                okButton.onClick.RemoveListener(OkButtonClicked);
            }
            if (closeButton != null)
            {
                closeButton.onClick.RemoveListener(CloseButtonClicked);
            }
        }

        public override void Show()
        {
            closingStarted = false;
            base.Show();
            Extension.Dispatch(OnShowOrHideAnimated, true);
            // As after the show animation: the caller fills the popup in the frame it is shown.
            StartCoroutine(ShowCompleteAtEndOfFrame());
        }

        private System.Collections.IEnumerator ShowCompleteAtEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            ShowComplete();
        }

        public override void Hide()
        {
            if (closingStarted)
            {
                return;
            }
            closingStarted = true;
            DisableInteractiveItems();
            Extension.Dispatch(OnShowOrHideAnimated, false);
            Extension.Dispatch(OnHide);
            if (backgroundView != null)
            {
                backgroundView.Hide();
                backgroundView = null;
            }
            HideComplete();
            base.Hide();
        }

        /// <summary>
        /// Set once the popup has been clicked.
        /// </summary>
        public bool Clicked { get; private set; }

        /// <summary>
        /// Seconds the popup takes to hide.
        /// </summary>
        public virtual float HideTime
        {
            get { return 0f; }
        }

        public override void OnClick()
        {
            Clicked = true;
            Extension.Dispatch(CloseClickAction);
            Hide();
        }

        // The close button only closes: a subclass's OnClick is the popup's own action (confirm, buy).
        private void CloseButtonClicked()
        {
            Extension.Dispatch(CloseClickAction);
            Hide();
        }

        public virtual void OkButtonClicked()
        {
            completed = true;
            Hide();
        }

        public void SetBlockerInvisible(bool value)
        {
            Extension.Dispatch(InvisibleBlockerEvent, value);
        }

        public List<CustomPopupRef> GetCustomPopupRefs()
        {
            return customPopupRefs;
        }

        protected virtual void ShowComplete()
        {
            isShowCompleted = true;
            Extension.Dispatch(OnShowComplete);
        }

        protected virtual void HideComplete()
        {
            isShowCompleted = false;
            Extension.Dispatch(OnHideComplete, (IPopUpView)this);
        }

        protected T AddHeader<T>() where T : PopupHeaderWidget
        {
            T header = ReplaceWidget<T>(popupHeaderWidget);
            popupHeaderWidget = header;
            return header;
        }

        protected T AddNextButton<T>() where T : UIView
        {
            T button = ReplaceWidget<T>(popupNextButtonWidget);
            popupNextButtonWidget = button;
            return button;
        }

        private T ReplaceWidget<T>(UIView current) where T : UIView
        {
            if (current is T)
            {
                return (T)current;
            }
            Transform parent = current != null ? current.transform.parent : transform;
            if (current != null)
            {
                Destroy(current.gameObject);
            }
            GameObject widget = new GameObject(typeof(T).Name, typeof(RectTransform));
            widget.transform.SetParent(parent, false);
            return widget.AddComponent<T>();
        }

        protected virtual void UpdateHeaderWidget()
        {
        }

        protected virtual void UpdateNextButtonWidget()
        {
        }

        protected virtual void DisableInteractiveItems()
        {
        }
    }
}
