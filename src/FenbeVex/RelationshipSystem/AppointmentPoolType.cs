/*
 * Appointment pool lengths are numbered from 1, so no member equals 0.
 */
namespace FenbeVex.RelationshipSystem
{
    public enum AppointmentPoolType
    {
        Short  = 1,
        Medium = 2,
        Long   = 3
    }
}
