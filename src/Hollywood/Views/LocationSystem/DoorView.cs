/*
 * A navigation door button that leads to a location. SetData is the real initializer, since Init
 * is empty. It stores the location and side flags and finds the Animator, then runs base Init. It
 * also subscribes to quest and romance changes and registers with GlobalViewModel, then lets
 * IDoorViewUtility set the notification and ensures a dropdown panel and quest view exist. Button
 * interactivity follows conversation, tutorial-quest and skip-mode state, and enabling is delayed
 * half a second. UpdateByState chooses between side arrow icons and a pin-state animation, and
 * then requests a tutorial update after 1.5 seconds.
 */
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;
using FenbeVex.RomanceSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using FenbeVex.Game.Events;
using FenbeVex.Core.UI;
using FenbeVex;
using FenbeVex.IoC.Events;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC.MCVS;
using Hollywood.Views.NavigationSystem;

namespace Hollywood.Views.LocationSystem
{
    public class DoorView : AbstractChangeLocationButtonView, IDoorView
    {
        [SerializeField]
        GameObject locationLeftIcon;
        [SerializeField]
        GameObject locationRightIcon;

        [SerializeField]
        GameObject animationPanel;

        [SerializeField]
        GameObject iconContainer;

        [Inject]
        GlobalViewModel globalViewModel;

        [Inject]
        IWidgetManager widgetManager;

        [Inject]
        IDoorViewUtility doorViewUtility;

        [Inject]
        IEventManager eventManager;

        [Inject]
        IRomanceModel romanceModel;

        /// <summary>
        /// The side flags have public setters but private getters; only this class reads them.
        /// </summary>
        bool locationRight;

        public bool LocationRight
        {
            private get { return locationRight; }
            set { locationRight = value; }
        }

        bool locationLeft;

        public bool LocationLeft
        {
            private get { return locationLeft; }
            set { locationLeft = value; }
        }

        /// <summary>
        /// Mirrors the last conversation-shown state reported by the quests model.
        /// </summary>
        bool conversationActive;

        NavigationDoorQuestView navigationDoorQuestView;
        public NavigationDoorQuestView NavigationDoorQuestView
        {
            get
            {
                // Created once under this transform on first access; later reads reuse the same
                // instance.
                if (navigationDoorQuestView == null)
                {
                    navigationDoorQuestView = widgetManager.Show<NavigationDoorQuestView>(transform);
                }
                return navigationDoorQuestView;
            }
        }

        public override bool IsVisible
        {
            get
            {
                // Only a zero x scale counts as hidden; an inactive GameObject still reports
                // visible here.
                if (transform.localScale.x == 0)
                {
                    return false;
                }
                return true;
            }
        }
        Animator animator;

        UIClickEvent uiClickView;

        /// <summary>
        /// Left empty so that base.Init runs inside SetData, after location and flags are assigned.
        /// </summary>
        public override void Init()
        {

        }

        public void SetData(LocationConfig location,  bool locationLeft, bool locationRight)
        {
            // One click event is built per SetData call and reused for every click.
            uiClickView = new UIClickEvent();
            uiClickView.view = this;
            uiClickView.navigation = true;

            this.location = location;

            this.locationLeft = locationLeft;
            this.locationRight = locationRight;

            // Must be found before UpdateByState runs, because that method sets triggers without a
            // null check.
            animator = GetComponentInChildren<Animator>();

            base.Init();

            eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);

            romanceModel.OnStateChanged += OnRomanceStateChanaged;
            globalViewModel.RegisterDoor(this);

            // DoorViewUtility turns the notification on for just-unlocked locations;
            // DummyDoorViewUtility always turns it off.
            doorViewUtility.Init(this);

            // A dropdown canvas is created only when none is already assigned.
            if (dropDownPanel == null)
            {
                var canvasView = widgetManager.Show<NavigationDropdownCanvasView>(transform);
                dropDownPanel = canvasView.transform;
            }

            // Reading the property creates the quest view if needed; it starts hidden.
            if (NavigationDoorQuestView != null)
            {
                ShowActive(NavigationDoorQuestView.gameObject, false);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (globalViewModel != null)
            {
                globalViewModel.UnregisterDoor(this);
            }

            if (eventManager != null)
            {
                eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
            }

            if (questsManager != null)
            {
                globalViewModel.quests.OnConversationShown -= ConversationActiveEventHandler;
                globalViewModel.quests.OnQuestActive -= QuestActiveEventHandler;
            }

            if (romanceModel != null)
            {
                romanceModel.OnStateChanged -= OnRomanceStateChanaged;
            }
        }

        protected override void ShowActive(GameObject go, bool value)
        {
            base.ShowActive(go, value);

            // The container stays active only while one of its children is active, so hiding the
            // last icon hides the container.
            iconContainer.SetActive(iconContainer.transform.HasActiveChildren() );
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            // Applying the current conversation state right away gives the button the right state
            // before any event fires.
            globalViewModel.quests.OnConversationShown += ConversationActiveEventHandler;
            globalViewModel.quests.OnQuestActive += QuestActiveEventHandler;

            // The handler ignores the type, so the fixed Character value has no effect.
            ConversationActiveEventHandler(globalViewModel.quests.ConversationShown, ConversationTypeEnum.Character);
        }

        public override void OnClick()
        {
            NavigationEvent e = new NavigationEvent();
            e.type = NavigationEvent.NavigationEventType.DoorClicked;
            e.doorView = this;
            e.dropDownPanel = dropDownPanel;
            e.Dispatch();

            // The quest icon is hidden on the first click, while navigation has not been open yet.
            if (!globalViewModel.wasNavigationOpen && questIcon != null)
            {
                ShowActive(questIcon, false);
            }

            // Sent after the navigation event, which carries the door and its dropdown panel.
            uiClickView.Dispatch();
        }

        public override bool CheckStreet
        {
            get { return true; }
        }

        /// <summary>
        /// Gives callers the base click behaviour without the navigation event.
        /// </summary>
        public override void BaseOnClick()
        {
            base.OnClick();
        }

        private void QuestActiveEventHandler()
        {
            UpdateButton();
        }

        private void ConversationActiveEventHandler(bool value, ConversationTypeEnum type)
        {
            conversationActive = value;
            UpdateButton();
        }

        void SetButtonEnabled(bool value)
        {
            if (button == null) return;
            button.interactable = value;

            if (value)
            {
                UpdateIcons();
            }
            else
            {
                ShowActive(questIcon, false);
            }
        }

        bool IsButtonEnabled()
        {
            // Example: the button is enabled only with no conversation, no active tutorial quest
            // and skip mode off; a null active quest counts as not a tutorial.
            return !conversationActive && 
                (globalViewModel.quests.ActiveQuest == null || !globalViewModel.quests.ActiveQuest.IsTutorial)
                && !globalViewModel.skipMode;
        }

        protected void UpdateButton()
        {
            var activate = IsButtonEnabled();

            // Enabling waits 0.5 seconds and rechecks, while disabling is immediate. A state that
            // turns false during the wait keeps the button disabled.
            if (activate)
            {
                CoroutineExecutor.StartCoroutine(UpdateButtonWidthDelay());
            }
            else
            {
                SetButtonEnabled(activate);
            }
        }

        IEnumerator UpdateButtonWidthDelay()
        {
            yield return new WaitForSeconds(0.5f);

            // Checked again after the wait rather than reusing the earlier result.
            SetButtonEnabled(IsButtonEnabled());
        }

        private void QuestModelEventHandler(QuestModelEvent e)
        {
            UpdateByState();
        }

        private void OnRomanceStateChanaged()
        {
            UpdateRomanceIcon();
        }

        protected override void UpdateByState()
        {
            UpdateButton();

            // Example: with LocationLeft true and state Unlocked, the left arrow shows and the
            // animation panel hides. With state ToBuy the arrows hide and the "ToBuy" trigger
            // fires.
            if (LocationLeft || LocationRight)
            {
                if (!Locked && CurrentState != PinState.ToBuy)
                {
                    locationLeftIcon.SetActive(LocationLeft);
                    locationRightIcon.SetActive(LocationRight);

                    animationPanel.SetActive(false);
                }
                else
                {
                    locationLeftIcon.SetActive(false);
                    locationRightIcon.SetActive(false);

                    animationPanel.SetActive(true);

                    var animationState = ToAnimationState(this.CurrentState);
                    animator.SetTrigger(animationState);
                }
            }
            else
            {
                // Doors with no side flag always show the pin-state animation instead of arrows.
                locationLeftIcon.SetActive(false);
                locationRightIcon.SetActive(false);

                animationPanel.SetActive(true);

                var animationState = ToAnimationState(this.CurrentState);

                animator.SetTrigger(animationState);
            }

            CoroutineExecutor.StartCoroutine(DispatchTutorialUpdateDelayed());
        }

        IEnumerator DispatchTutorialUpdateDelayed()
        {
            yield return new WaitForSeconds(1.5f);

            // The 1.5 second wait gives the icon and animator changes time before the tutorial
            // refresh.
            globalViewModel.DispatchOnUpdateTutorial();
        }

        void OnEnable()
        {
            if (animator != null)
            {
                var animationState = ToAnimationState(this.CurrentState);
                // By default an Animator does not keep its state across a disable, so the trigger
                // is set again when the door is re-enabled.
                animator.SetTrigger(animationState);
            }
        }

        static string ToAnimationState(PinState pinState)
        {
            switch (pinState)
            {
                case PinState.Locked:
                    return "Locked";

                case PinState.ToBuy:
                    return "ToBuy";

                case PinState.ReadyToBeUnlocked:
                    return "ReadyToBeUnlocked";

                // Any state not listed maps to "Unlocked".
                default:
                case PinState.Unlocked:
                    return "Unlocked";
            }
        }
    }
}
