/*
 * Returns a career type's storage and keeps per-job pins progress and spent energy, which can be
 * incremented by a value, read back or cleared per job.
 */
namespace FenbeVex.Game.CareerSystem
{
    public interface ICareerLocalStorageEntity
    {
        CareerTypeStorage GetSotage(CareerType type);
        void IncrementJobProgress(CareerJobConfig config, int value);
        int GetPinsProgress(CareerJobConfig config);
        void IncrementJobSpentEnergy(CareerJobConfig config, int value);
        int GetJobSpentEnergy(CareerJobConfig config);
        void ClearJobData(CareerJobConfig config);

    }
}
