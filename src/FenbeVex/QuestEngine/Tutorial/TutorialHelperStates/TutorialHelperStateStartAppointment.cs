/*
 * Tutorial step that guides an appointment click quest through the romance activities view. It
 * picks one target in order of priority: the speedup button if the speedup view is open, then a
 * slot ready to collect, then a slot still in progress, then the first short appointment widget.
 * Widget and slot types come from resManager's class mapping and are found by scanning the scene.
 * Besides the target, the appointment list's viewport stays in the allowed input set. A ready slot
 * also gets a TutorialUIItem tagged with the quest's uiItemTag.
 */
namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    using FenbeVex.Configs;
    using FenbeVex.Game;
    using FenbeVex.Game.QuestSystem.Utilities;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.RelationshipSystem;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialHelperStateStartAppointment : TutorialHelperState
    {
        public TutorialHelperStateStartAppointment()
        {
        }

        public override HashSet<GameObject> AllowedInputObjects(TutorialStateSensors sensors, bool addRaycastImagesInChildren = false)
        {
            // The base set is requested with raycast images in children whatever the caller
            // passes. A new empty set is used when the base returns null, so the viewport can
            // always be added.
            HashSet<GameObject> set = base.AllowedInputObjects(sensors, true) ?? new HashSet<GameObject>();
            set.Add(this.GetViewPort());
            return set;
        }

        public override bool BackButtonBlocker() => 
            true;

        private RectTransform GetAppointment(TutorialStateSensors sensors)
        {
            // FindObjectsOfType is given the concrete type the resource manager maps the interface
            // to, not the interface itself.
            Type widgetType = sensors.resManager.GetMappedClass<IRomanticAppointmentWidget>();
            UnityEngine.Object[] widgets = UnityEngine.Object.FindObjectsOfType(widgetType);
            if (widgets != null)
            {
                foreach (UnityEngine.Object obj in widgets)
                {
                    IRomanticAppointmentWidget widget = (IRomanticAppointmentWidget)(object)obj;
                    // The first widget from the short appointment pool is used, and its child
                    // ExtendedButton is the target.
                    if ((widget != null) && (widget.config.appointmentPoolType == AppointmentPoolType.Short))
                    {
                        return widget.GetComponentInChildren<ExtendedButton>().GetComponent<RectTransform>();
                    }
                }
            }
            return null;
        }

        private RectTransform GetSlotInProgress(TutorialStateSensors sensors)
        {
            Type slotType = sensors.resManager.GetMappedClass<IRomanticAppointmentSlotWidget>();
            UnityEngine.Object[] slots = UnityEngine.Object.FindObjectsOfType(slotType);
            IRomanticAppointmentUtilis utils = sensors.romanticAppointmentUtils;
            if (slots != null)
            {
                foreach (UnityEngine.Object obj in slots)
                {
                    IRomanticAppointmentSlotWidget slot = (IRomanticAppointmentSlotWidget)(object)obj;
                    // Slots with no vo are skipped, and the first slot whose vo is not ready to
                    // collect is returned. GetSlotReadyToCollect runs the same search with the
                    // test inverted.
                    if ((slot != null) && (slot.vo != null) && !utils.IsReadyToCollect(slot.vo))
                    {
                        return slot.GetComponent<RectTransform>();
                    }
                }
            }
            return null;
        }

        private RectTransform GetSlotReadyToCollect(TutorialStateSensors sensors)
        {
            Type slotType = sensors.resManager.GetMappedClass<IRomanticAppointmentSlotWidget>();
            UnityEngine.Object[] slots = UnityEngine.Object.FindObjectsOfType(slotType);
            IRomanticAppointmentUtilis utils = sensors.romanticAppointmentUtils;
            if (slots != null)
            {
                foreach (UnityEngine.Object obj in slots)
                {
                    IRomanticAppointmentSlotWidget slot = (IRomanticAppointmentSlotWidget)(object)obj;
                    if ((slot != null) && (slot.vo != null) && utils.IsReadyToCollect(slot.vo))
                    {
                        return slot.GetComponent<RectTransform>();
                    }
                }
            }
            return null;
        }

        private GameObject GetViewPort()
        {
            // Finds the AppointmentsList object by name and returns its ScrollRect viewport for
            // the allowed input set.
            ScrollRect component = GameObject.Find("AppointmentsList").GetComponent<ScrollRect>();
            return component.viewport.gameObject;
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors) => 
            null;

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) => 
            true;

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            if ((((sensors.quest.config.goalType == QuestGoalType.ClickUI) && sensors.quest.config.IsAppointmentTutorial()) && (sensors.viewModel.RomanceActivitiesViewIsOpen && !sensors.viewModel.GlobalMapShown)) && (!sensors.viewModel.quests.PhoneIsRinging && !sensors.viewModel.quests.ConversationShown))
            {
                // While the speedup view is open, the target is the object named SpeedupButton,
                // and no slot search runs.
                if (sensors.viewModel.RomanticAppointmenSpeedupViewIsOpen)
                {
                    targetObject = GameObject.Find("SpeedupButton").GetComponent<RectTransform>();
                }
                else
                {
                    RectTransform slotReadyToCollect = this.GetSlotReadyToCollect(sensors);
                    if (slotReadyToCollect != null)
                    {
                        // The GetComponent check keeps repeated calls from adding a second
                        // TutorialUIItem to the same slot.
                        if (slotReadyToCollect.gameObject.GetComponent<TutorialUIItem>() == null)
                        {
                            TutorialUIItem item = slotReadyToCollect.gameObject.AddComponent<TutorialUIItem>();
                            item.tag = sensors.quest.config.uiItemTag;
                        }
                        targetObject = slotReadyToCollect;
                    }
                    else
                    {
                        RectTransform slotInProgress = this.GetSlotInProgress(sensors);
                        if (slotInProgress != null)
                        {
                            targetObject = slotInProgress;
                        }
                        else
                        {
                            // When neither a ready slot nor an in-progress slot is found, the
                            // target falls back to a short appointment widget.
                            targetObject = this.GetAppointment(sensors);
                        }
                    }
                }
                // False when no candidate was found, for example when there are no slots and no
                // short appointment widget.
                return (targetObject != null);
            }
            return false;
        }

        public override bool ShouldBlockInput(TutorialStateSensors sensors) => 
            true;
    }
}
