/*
 * Declares one romantic appointment slot widget holding its config, rewards, value object, slot
 * and index. Its calls cover a slot's life: init with a lock flag, create or start an appointment,
 * speed up, unlock and collect.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace FenbeVex.RelationshipSystem
{
    public interface IRomanticAppointmentSlotWidget : IUIView, IMonoBehaviour
    {
        RomanticAppointmentConfig config { get; set; }
        RomanticAppointmentReward rewards { get; set; }
        RomanticAppointmentVO vo { get; set; }

        RomanticAppointmentSlot slot { get; set; }
        int slotId { get; set; }

        void InitSlot(int slotId, RomanticAppointmentSlot slot, bool isLocked);
        void StartAppointment(RomanticAppointmentVO vo, RomanticAppointmentConfig romanticAppointmentConfig, RomanticAppointmentReward rewards);

        void CreateSlot(RomanticAppointmentVO appointment, RomanticAppointmentConfig config, RomanticAppointmentReward rewards);
        void SpeedupSlot();

        void UnlockSlot();

        void CollectSlot();
    }
}
