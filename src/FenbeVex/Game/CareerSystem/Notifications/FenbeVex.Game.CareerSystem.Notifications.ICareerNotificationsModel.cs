/*
 * Gives job and next-training notifications for a timestamp the caller passes, and raises
 * OnUpdate.
 */
using System;

namespace FenbeVex.Game.CareerSystem.Notifications
{
    public interface ICareerNotificationsModel
    {
        event Action OnUpdate;

        CareerNotification GetJobNotification(int currentTimeStamp);
        CareerNotification GetNextTrainingNotification(int currentTimeStamp);
    }
}
