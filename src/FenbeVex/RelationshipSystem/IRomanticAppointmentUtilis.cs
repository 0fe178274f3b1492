/*
 * Declares appointment helpers that check readiness, return time left as an int, set state and
 * speed up.
 */
namespace FenbeVex.RelationshipSystem
{
    public interface IRomanticAppointmentUtilis
    {
        bool IsReadyToCollect(RomanticAppointmentVO vo);
        int TimeLeft(RomanticAppointmentVO vo);

        void UpdateState(RomanticAppointmentVO vo, AppointmentStateEnum state);
        void Speedup(RomanticAppointmentVO vo);
    }
}
