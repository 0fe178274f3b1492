/*
 * Pairs a job type with the timestamp at which that job's wait ends.
 */
namespace FenbeVex.Game.CareerSystem.Notifications
{
    public class CareerNotification
    {
        public readonly CareerJobType JobType;
        public readonly int ReadyAt;

        public CareerNotification(CareerJobType jobType, int readyAt)
        {
            JobType = jobType;
            ReadyAt = readyAt;
        }
    }
}
