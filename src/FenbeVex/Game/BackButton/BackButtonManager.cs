/*
 * Turns the device back button into UI actions. Init subscribes to InputEvent and Uninit
 * unsubscribes. Each back press is checked in this order: it is ignored while a
 * PreloaderErrorConfirmPopup exists; it goes to the quit prompt when the active tutorial state
 * blocks it; it closes the active popup; it presses Done in an open decoration shop; otherwise it
 * goes to the quit prompt. The quit prompt toggles, so a second press while it is open hides it.
 * EditorBackButtonManager keeps all of this but makes confirming the prompt do nothing.
 */
using Hollywood.Views;
using Hollywood.Views.DecorationViews;
using Hollywood.Views.DressUpViews;
using FenbeVex.Core.UI;
using FenbeVex.Game.CommonUI;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Tutorial;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.BackButton
{
    public class BackButtonManager : ISingleton, Injectable, IManager, IBackButtonManager

    {
        [Inject] private PopUpManager popUpManager;
        [Inject] private IEventManager eventManager;
        [Inject] private QuestsManagerTutorial questsManagerTutorial;

        private IConfirmPopup confirmPopup;

        private bool confirmPopupActive;

        public void Init()
        {
            // The listener is added only when injection supplied an event manager.
            if (eventManager != null)
                eventManager.AddListener<InputEvent>(InputEventHandler);
        }

        public void Uninit()
        {
            eventManager.RemoveListener<InputEvent>(InputEventHandler);
        }

        /// <summary>
        /// Set once the dress-up Done handler has been called and cleared when that view finishes
        /// hiding, so repeated presses during the hide call the handler only once.
        /// </summary>
        private bool dressupDoneTriggered;

        private void InputEventHandler(InputEvent e)
        {
            if (e.type != InputEvent.InputEventType.BackButton)
                return;
            
            // Searches the whole scene on every back press; while a preloader error popup exists,
            // the press is swallowed entirely.
            PreloaderErrorConfirmPopup preloaderErrorConfirmPopup = GameObject.FindObjectOfType<PreloaderErrorConfirmPopup>();
            if (preloaderErrorConfirmPopup != null)
                return;

            if (questsManagerTutorial != null && questsManagerTutorial.ActiveState != null && questsManagerTutorial.ActiveState.BackButtonBlocker())
            {
                ShowConfirmQuitPopup();
                return;
            }

            popUpManager.GetActivePopup(out PopupView activePopup);

            if (activePopup != null)
            {
                TryToHidePopup(activePopup);
            }
            else
            {
                DecorationShopView decorationShop = GameObject.FindObjectOfType<DecorationShopView>();
                
                // Once Done has been clicked, the shop no longer takes the press, and the quit
                // prompt is shown instead.
                if (decorationShop != null && !decorationShop.DoneClicked)
                {
                    decorationShop.DoneButton.gameObject.SimulateOnClick();
                }
                else
                {
                    ShowConfirmQuitPopup();
                }
            }
        }

        private void TryToHidePopup(IPopUpView activePopup)
        {
            // A popup that is neither NotCloseable nor Close turns the back press into the
            // quit prompt.
            if (activePopup.BackButtonType == PopupBackButtonType.NotCloseable)
                return;

            if (activePopup.BackButtonType == PopupBackButtonType.Close)
            {
                // A press that arrives while the popup is still showing is dropped, not queued.
                if (activePopup.IsShowCompleted)
                {
                    if (activePopup is IDressUpView)
                    {
                        (activePopup as IDressUpView).OnHideComplete += args =>
                        {
                            dressupDoneTriggered = false;
                        };

                        if (dressupDoneTriggered == false)
                        {
                            (activePopup as IDressUpView).OnDoneButtonHandler();
                            dressupDoneTriggered = true;
                        }
                    }
                    else if (activePopup is DecorationConfirmView)
                    {
                        (activePopup as DecorationConfirmView).OnDiscardHandler();
                    }
                    else
                    {
                        activePopup.Hide();
                    }
                }
            }
            else ShowConfirmQuitPopup();
        }

        private void ShowConfirmQuitPopup()
        {
            // confirmPopupActive makes this a toggle: the first press shows the prompt and the
            // next press hides it. The OnHideUIView handler also clears the flag whenever a view
            // is hidden.
            if (!confirmPopupActive)
            {
                questsManagerTutorial.SetFingerActive(false);

                confirmPopup = this.popUpManager.Show<IBackButtonConfirmPopup>();

                confirmPopup.SetData("confirmpopup.backbutton.title", "confirmpopup.backbutton.message",
                    QuitGame);

                confirmPopupActive = true;

                confirmPopup.AlwaysClickablePopup = true;

                popUpManager.OnHideUIView += (args) => { confirmPopupActive = false; };
            }
            else
            {
                confirmPopup.Hide();
                confirmPopupActive = false;
            }
        }

        protected virtual void QuitGame()
        {
            Application.Quit();
        }
    }

    public class EditorBackButtonManager : BackButtonManager
    {
        /// <summary>
        /// Empty override, so confirming the quit prompt leaves the application running.
        /// </summary>
        protected override void QuitGame()
        {
        }
    }
}
