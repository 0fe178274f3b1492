/*
 * Stores and reads job lists as string arrays under a key.
 */
namespace FenbeVex.Game.CareerSystem
{
    public interface IJobsLocalStorageEntity
    {
        string[] GetJobs(string key);
        void SetJobs(string key, string[] value);
    }
}
