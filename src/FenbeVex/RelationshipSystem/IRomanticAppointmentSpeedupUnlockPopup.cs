/*
 * Declares a popup with two modes, speeding up an appointment or unlocking a slot; each mode's
 * button raises its own event carrying the matching object.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;
using System;

namespace FenbeVex.RelationshipSystem
{
    public interface IRomanticAppointmentSpeedupUnlockPopup : IPopUpView, IMonoBehaviour
    {
        event Action<RomanticAppointmentSlot> OnUnlockSlotButtonClicked;
        event Action<RomanticAppointmentVO> OnSpeedUpButtonClicked;

        void ShowSpeedup(RomanticAppointmentVO vo, RomanticAppointmentConfig config, RomanticAppointmentReward reward);
        void ShowUnlockSlot(RomanticAppointmentSlot slot);
    }
}
