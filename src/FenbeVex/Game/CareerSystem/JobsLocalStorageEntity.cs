/*
 * Keeps string arrays under string keys as a cloneable storage entity.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.Game.CareerSystem {
    public class JobsLocalStorageEntity : ICloneable<JobsLocalStorageEntity>, IJobsLocalStorageEntity {
        public IDictionary<string, string[]> jobs = new Dictionary<string, string[]>();

        public JobsLocalStorageEntity() { }

        public JobsLocalStorageEntity Clone() {
            JobsLocalStorageEntity result = new JobsLocalStorageEntity();

            // Copies the dictionary but shares its arrays with the original; a null dictionary
            // becomes an empty one.
            result.jobs = jobs != null
                            ? new Dictionary<string, string[]>(jobs)
                            : new Dictionary<string, string[]>();

            return result;
        }

        public string[] GetJobs(string key) {
            // A missing key gets an empty array stored and returned, so an unknown key never
            // yields null, although SetJobs can store null.
            if(!jobs.ContainsKey(key)) {
                jobs[key] = new string[0];
            }

            return jobs[key];
        }

        public void SetJobs(string key, string[] value) {
            jobs[key] = value;
        }
    }
}
