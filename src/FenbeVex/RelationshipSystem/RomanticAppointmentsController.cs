/*
 * Runs the romantic appointment calendar screen. ShowView binds a view, fills it from the view
 * model, subscribes to quest and resource events, and draws character progress. Clicks on
 * appointment widgets and slot widgets go through the view model to start, collect, unlock or
 * speed up an appointment. Unlock, speedup, info and out-of-diamonds popups cover the cases the
 * view model refuses or cannot handle directly. When the view is destroyed, the event listeners
 * and click handlers added in ShowView are removed again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.Enums;
using FenbeVex.UI;
using FenbeVex.GameResourceSystem;
using FenbeVex.Configs;
using System;
using FenbeVex.Utilities;
using FenbeVex.Game.CommonUI;
using FenbeVex.IoC.Events;
using FenbeVex.Game.Events;
using FenbeVex.UserResourceEngine.Configs;
using Hollywood.Views.Relationship;

namespace FenbeVex.RelationshipSystem
{
    public class RomanticAppointmentsController : Injectable, IRomanticAppointmentsController
    {
        /// <summary>
        /// Set by ShowView and used by every handler and by Destroy, so none of them can run before
        /// ShowView.
        /// </summary>
        private IRomanticCalenderView view;
        
        [Inject]
        private RomanticAppointmentsViewModel viewModel;
        
        [Inject]
        private RomanticAppointmentConfigCollection romanticConfig;

        [Inject]
        private IRomanticAppointmentUtilis romanticHelper;

        [Inject]
        private IGameResourceModel resourceModel;

        [Inject]
        private PopUpManager popupManager;

        [Inject]
        private IEventManager eventManager;

        public void ShowView(IRomanticCalenderView calenderView)
        {
            view = calenderView;

            view.OnStartAppointmentClicked += RomanticAppointmentWidgetClicked;
            view.OnAppointmentSlotClicked += RomanticAppointmentSlotClicked;

            // Both lists come from the view model's current data; the slots receive the unlocked
            // slot ids together with the active appointments.
            view.CreateAppointments(viewModel.GetAvailable(), romanticConfig);
            view.CreateSlots(viewModel.GetAvailableSlots(), viewModel.GetActiveAppointments(), romanticConfig);

            // These listeners stay registered until the view raises OnDestroyed and Destroy
            // removes them.
            eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
            eventManager.AddListener<GameResourceEvent>(GameResourceEventHandler);

            view.OnDestroyed += OnViewDestroyed;
            
            // The first drawing of character progress is not animated; later RelationshipPoints
            // updates redraw it animated.
            ShowCharacterInfo(false);
        }

        private void OnViewDestroyed(View obj)
        {
            Destroy();
        }

        private void Destroy()
        {
            eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
            eventManager.RemoveListener<GameResourceEvent>(GameResourceEventHandler);

            view.OnStartAppointmentClicked -= RomanticAppointmentWidgetClicked;
            view.OnAppointmentSlotClicked -= RomanticAppointmentSlotClicked;
        }

        /// <summary>
        /// Reads character, level and point values from the view model through out parameters and
        /// passes them to the view unchanged.
        /// </summary>
        private void ShowCharacterInfo(bool animated)
        {
            CharacterConfig character;
            int currentLevel;
            int currentPoints;
            int needPoints;
            
            viewModel.RomanticCharacterInfo(out character, out currentLevel, out currentPoints, out needPoints);
            view.ShowCharacterInfo(character, currentLevel, currentPoints, needPoints, animated);
        }

        /// <summary>
        /// Tries four cases in order and acts on the first that matches. A free slot starts the
        /// appointment. Otherwise, a slot that can be unlocked opens the unlock popup. Otherwise, a
        /// slot that is ready to collect shows an info popup. Otherwise, a running slot opens the
        /// speedup popup. If none of these match, the click does nothing.
        /// </summary>
        private void RomanticAppointmentWidgetClicked(IRomanticAppointmentWidget widget)
        {
            if (viewModel.GetNextFreeSlot(out var freeSlot))
            {
                viewModel.StartAppointment(freeSlot, widget.vo);
                view.StartAppointment(widget, widget.vo, freeSlot);
                // Starting an appointment changes what the view model lists as available, so the
                // appointment list is rebuilt from it.
                view.AddAppointments(viewModel.GetAvailable(), romanticConfig);
            } else if (viewModel.GetNextSlotToUnlock(out var nextSlot))
            {
                var slotWidget = view.GetSlotWidgetByIndex(nextSlot);
                // The clicked appointment widget is passed on, so a successful unlock can rerun
                // this method and start the appointment.
                ShowUnlockSlotPopup(slotWidget, widget);
            }
            else if (viewModel.GetSlotToReadyCollect(out var readySlotIndex))
            {
                ShowInfoPopup("romanticappointment.collectslot.title", "romanticappointment.collectslot.info");
            }
            else if (viewModel.GetSlotToSpeedup(out var slotToSpeedup))
            {
                var slotWidget = view.GetSlotWidgetByIndex(slotToSpeedup);
                ShowSpeedupPopup(slotWidget);
            }
        }

        /// <summary>
        /// The callback captures this popup, the slot widget and the optional appointment widget,
        /// so each popup acts on the widgets it was opened for.
        /// </summary>
        private void ShowUnlockSlotPopup(IRomanticAppointmentSlotWidget widget, IRomanticAppointmentWidget appointmentWidgetToStart = null)
        {
            var popup = popupManager.Show<IRomanticAppointmentSpeedupUnlockPopup>(null, true, popupEnqueue: true);
            popup.ShowUnlockSlot(widget.slot);
            popup.OnUnlockSlotButtonClicked += (slot) =>
            {
                OnUnlockSlotButtonClicked(slot, popup, widget, appointmentWidgetToStart);
            };
        }
        
        private void ShowSpeedupPopup(IRomanticAppointmentSlotWidget widget)
        {
            // Returns without opening a popup when a speedup/unlock popup is already active, so
            // repeated clicks do not stack popups.
            if (popupManager.IsThisPopupActive<RomanticAppointmentSpeedupUnlockPopup>()) return;

            var popup = popupManager.Show<IRomanticAppointmentSpeedupUnlockPopup>(null, true, popupEnqueue: true);
            popup.ShowSpeedup(widget.vo, romanticConfig.GetConfig(widget.vo), widget.rewards);
            popup.OnSpeedUpButtonClicked += (vo) =>
            {
                OnSpeedUpButtonClicked(vo, popup, widget);
            };
        }

        private void ShowInfoPopup(string titleKey, string textKey)
        {
            var popup = popupManager.Show<IOkPopUp>(null, true, popupEnqueue: true);
            popup.SetData(titleKey, textKey);
        }

        /// <summary>
        /// A locked slot opens the unlock popup or an info popup and stops there. An unlocked empty
        /// slot is ignored. An appointment that is ready gets collected, and any other appointment
        /// opens the speedup popup.
        /// </summary>
        private void RomanticAppointmentSlotClicked(IRomanticAppointmentSlotWidget widget)
        {
            if (viewModel.IsSlotLocked(widget.slotId))
            {
                // Slots unlock in order. For example, clicking locked slot 2 offers the unlock
                // only if slot 1 is already in the unlocked list; if it is not, the player is told
                // to unlock the earlier slot first.
                var previousAvailableSlotId = widget.slotId - 1;
                if (viewModel.GetAvailableSlots().Contains(previousAvailableSlotId))
                {
                    ShowUnlockSlotPopup(widget);
                }
                else
                {
                    ShowInfoPopup("romanticappointment.unlockslotbefore.title", "romanticappointment.unlockslotbefore.info");
                }

                return;
            }

            // An unlocked slot with no appointment does nothing.
            if (widget.vo == null) return;

            if (romanticHelper.IsReadyToCollect(widget.vo))
            {
                viewModel.CollectAppointment(widget.slotId);
                view.CollectAppointment(widget);
                view.AddAppointments(viewModel.GetAvailable(), romanticConfig);

                // The flag is set before the popup is shown, so the tutorial popup appears once
                // for as long as the view model keeps the flag.
                if (viewModel.IsTutorialActive() && !viewModel.HasSeenTutorialPopup)
                {
                    viewModel.HasSeenTutorialPopup = true;
                    view.ShowTutorialPopup();
                }
            }
            else ShowSpeedupPopup(widget);
        }

        /// <summary>
        /// Handles the unlock button of a popup opened by ShowUnlockSlotPopup; the view model
        /// decides whether the unlock is allowed.
        /// </summary>
        private void OnUnlockSlotButtonClicked(RomanticAppointmentSlot slot, IRomanticAppointmentSpeedupUnlockPopup popup, IRomanticAppointmentSlotWidget widget, IRomanticAppointmentWidget appointmentWidgetToStart = null)
        {
            // The popup is hidden first, whether or not the unlock succeeds.
            popup.Hide();
            
            if (viewModel.CanUnlockSlot(slot))
            {
                viewModel.UnlockSlot(slot);
                widget.UnlockSlot();

                // Only set when the unlock began from an appointment click; rerunning that click
                // lets the appointment take a slot now that one more is unlocked.
                if (appointmentWidgetToStart != null)
                {
                    RomanticAppointmentWidgetClicked(appointmentWidgetToStart);
                }
            }
            else
            {
                // When the view model refuses the unlock, an out-of-resource popup for diamonds is
                // shown instead.
                var outOfResourcePopup = popupManager.Show<IOutOfResourcePopup>(null, true, true, popupEnqueue: true);
                outOfResourcePopup.InitView(GameResourceEnum.Diamonds);
            }
        }
        
        private void OnSpeedUpButtonClicked(RomanticAppointmentVO vo, IRomanticAppointmentSpeedupUnlockPopup popup, IRomanticAppointmentSlotWidget widget)
        {
            popup.Hide();
            
            // Same pattern as unlocking: the model and the slot widget change only when the view
            // model allows the speedup, and otherwise the diamonds popup is shown.
            if (viewModel.CanSpeedup(vo))
            {
                viewModel.Speedup(vo);
                widget.SpeedupSlot();
            }
            else
            {
                var outOfResourcePopup = popupManager.Show<IOutOfResourcePopup>(null, true, popupEnqueue: true);
                outOfResourcePopup.InitView(GameResourceEnum.Diamonds);
            }
        }

        /// <summary>
        /// Every quest model event, whatever its kind, schedules one deferred MakeAvailable call.
        /// </summary>
        private void QuestModelEventHandler(QuestModelEvent e)
        {
            CoroutineExecutor.StartCoroutine(MakeAppointmentsAvailableLater());
        }

        private IEnumerator MakeAppointmentsAvailableLater()
        {
            // Waits for the end of the current frame, so MakeAvailable runs after the event
            // dispatch that started the coroutine has returned.
            yield return new WaitForEndOfFrame();
            
            viewModel.MakeAvailable();
        }

        private void GameResourceEventHandler(GameResourceEvent e)
        {
            // Only UpdateView events for RelationshipPoints redraw the character info; other event
            // types and resources are ignored.
            if (e.type == GameResourceEvent.GameResourceEventType.UpdateView)
            {
                if (e.config.type == GameResourceType.RelationshipPoints)
                {
                    ShowCharacterInfo(true);
                }
            }
        }
    }
}
