/*
 * Declares a controller that shows a romantic calendar view, along with that view's contract. The
 * view raises events when an appointment start or a slot is clicked. It builds slots and
 * appointment lists from configs and shows character info and a tutorial popup.
 */
using FenbeVex.Configs;
using System;
using System.Collections.Generic;

namespace FenbeVex.RelationshipSystem
{
    public interface IRomanticAppointmentsController
    {
        void ShowView(IRomanticCalenderView calenderView);
    }

    public interface IRomanticCalenderView :  FenbeVex.IoC.MCVS.IView, FenbeVex.Utilities.IMonoBehaviour
    {
        event Action<IRomanticAppointmentWidget> OnStartAppointmentClicked;

        event Action<IRomanticAppointmentSlotWidget> OnAppointmentSlotClicked;

        /// <summary>
        /// Takes the available ids, the active appointments keyed by int, and the config
        /// collection.
        /// </summary>
        void CreateSlots(List<int> available, Dictionary<int, RomanticAppointmentVO> activeAppointments, RomanticAppointmentConfigCollection configs);

        void StartAppointment(IRomanticAppointmentWidget widget, RomanticAppointmentVO vo, int freeSlot);

        void CollectAppointment(IRomanticAppointmentSlotWidget widget);

        IRomanticAppointmentSlotWidget GetSlotWidgetByIndex(int nextSlotToUnlock);
        void ShowCharacterInfo(CharacterConfig character, int level, int points, int maxPoints, bool animated);
        /// <summary>
        /// CreateAppointments and AddAppointments share one signature.
        /// </summary>
        void CreateAppointments(List<RomanticAppointmentVO> avalilableAppointments, RomanticAppointmentConfigCollection configs);
        void AddAppointments(List<RomanticAppointmentVO> avalilableAppointments, RomanticAppointmentConfigCollection configs);
        void ShowTutorialPopup();
    }
}
