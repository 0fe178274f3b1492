/*
 * Appointment states use values 1, 3, 4 and 5; none of them is 0.
 */
namespace FenbeVex.RelationshipSystem
{
    public enum AppointmentStateEnum
    {
        Availdable  = 1,
        Active      = 3,
        Collected   = 4,
        UNAVAILABLE = 5
    }
}
