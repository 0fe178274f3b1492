/*
 * Serializable duration for one appointment pool type, which validation requires to be positive.
 */
using System;

namespace FenbeVex.RelationshipSystem
{
    [Serializable]
    public class RomanticAppointmentTime
    {
        public AppointmentPoolType poolType;
        public int time;
    }
}
