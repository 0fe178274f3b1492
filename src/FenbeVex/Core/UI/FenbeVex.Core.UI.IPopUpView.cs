/*
 * Contract for a popup view backed by a MonoBehaviour. Init and UpdateWidgets prepare it, and Show
 * and Hide drive its display, with events for hide, show completion, animation and the invisible
 * blocker. Uninit tears it down, and Destroyed and IsVisible report its lifecycle.
 */
using System;
using System.Collections.Generic;
using Hollywood.Views.UI;
using FenbeVex.UI;
using FenbeVex.Utilities;

namespace FenbeVex.Core.UI
{
    public interface IPopUpView : IMonoBehaviour
    {
        /// <summary>
        /// OnHideComplete and CloseClickAction are delegate properties, so assigning one replaces
        /// any earlier handler, unlike the events below.
        /// </summary>
        Action<IPopUpView> OnHideComplete { get; set; }
        Action CloseClickAction { get; set; }

        event Action OnHide;
        event Action OnShowComplete;
        event Action<bool> OnShowOrHideAnimated;
        event Action<bool> InvisibleBlockerEvent;

        bool IsShowCompleted { get; }
        bool completed { get; }
        bool modal { get; set; }
        bool UsePool { get; }
        PopupBackButtonType BackButtonType { get; set; }
        bool FullScreen { get; }
        PopupBackgroundView backgroundView { get; set; }
        bool IsVisible { get; }

        void Init();
        void UpdateWidgets();

        bool AlwaysClickablePopup { get; set; }

        void SetBlockerInvisible(bool value);
        void EditorUpdateWidgets();
        void OnClick();
        void OkButtonClicked();
        void Show();
        void Hide();
        void Uninit();

        bool Destroyed { get; }

        List<CustomPopupRef> GetCustomPopupRefs();
    }
}
