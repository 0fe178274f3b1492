/*
 * Serializable list of appointment slots, each carrying only the price to unlock it.
 */
using System;

namespace FenbeVex.RelationshipSystem
{
    [Serializable]
    public class RomanticAppointmentSlotsConfig
    {
        public RomanticAppointmentSlot[] slots;
    }

    [Serializable]
    public class RomanticAppointmentSlot
    {
        public int unlockPrice;
    }
}
