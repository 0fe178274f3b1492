/*
 * Timer helpers for appointments, each using the config duration looked up for the appointment and
 * the time provider's current timestamp. An appointment is ready once the current time reaches
 * statedAt plus the config time. UpdateState restarts that clock on every real state change, and
 * Speedup moves it back so the wait is already over.
 */
using FenbeVex.Controllers.Commands;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.Utilities;


namespace FenbeVex.RelationshipSystem
{
    public class RomanticAppointmentUtilis : IRomanticAppointmentUtilis
    {
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private RomanticAppointmentConfigCollection appointmentsCollection;

        public RomanticAppointmentUtilis()
        {
            
        }

        public bool IsReadyToCollect(RomanticAppointmentVO vo)
        {
            RomanticAppointmentConfig config = appointmentsCollection.GetConfig(vo);

            var timeNow = timeProvider.Timestamp;
            var statedTime = vo.state.statedAt;
            var time = config.time;

            // With statedAt 1000 and a time of 600, the appointment is ready from timestamp 1600
            // onward.
            if(timeNow >= (statedTime + time))
            {
                return true;
            }
            return false;
        }

        public int TimeLeft(RomanticAppointmentVO vo)
        {
                RomanticAppointmentConfig config = appointmentsCollection.GetConfig(vo);
                var time = config.time;

                // Becomes negative once the appointment is ready; in the case above it gives -100
                // at timestamp 1700.
                return vo.state.statedAt + time - timeProvider.Timestamp;
        }

        public void UpdateState(RomanticAppointmentVO vo, AppointmentStateEnum state)
        {
            // A call with the same state changes nothing, so timesDone cannot be counted twice for
            // one collection.
            if(vo.state.type != state)
            {
                vo.state.type = state;
                vo.state.statedAt = timeProvider.Timestamp;
                if(state==AppointmentStateEnum.Collected)
                {
                    vo.timesDone++;
                }
            }
        }

        public void Speedup(RomanticAppointmentVO vo)
        {
            RomanticAppointmentConfig config = appointmentsCollection.GetConfig(vo);

            var timeNow = timeProvider.Timestamp;
            var time = config.time;

            // statedAt becomes the current time minus the duration, so the ready test holds at
            // once; the state type is left as it is.
            var newStatedAt = timeNow - time;

            vo.state.statedAt = newStatedAt;
        }
    }
}
