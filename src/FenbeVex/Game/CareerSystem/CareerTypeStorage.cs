/*
 * Per-career progress record: bonuses, level, accumulated time in regular jobs, the last freelance
 * completion value and the set of completed job ids, with a Clone that copies all of them.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerTypeStorage : ICloneable<CareerTypeStorage>
    {
        public int CashBonus;

        public int FollowersBonus;

        public int TimeInRegularJobs;

        public int Level;

        public int LastFreelanceJobCompletedAt;

        public HashSet<string> CompleteJobs = new HashSet<string>();

        public CareerTypeStorage Clone()
        {
            CareerTypeStorage careerTypeStorage = new CareerTypeStorage();
            careerTypeStorage.CashBonus = CashBonus;
            careerTypeStorage.FollowersBonus = FollowersBonus;
            careerTypeStorage.TimeInRegularJobs = TimeInRegularJobs;
            careerTypeStorage.Level = Level;
            careerTypeStorage.LastFreelanceJobCompletedAt = LastFreelanceJobCompletedAt;
            // A new set is built so that adding jobs to the clone does not change the original.
            careerTypeStorage.CompleteJobs = new HashSet<string>(CompleteJobs);
            return careerTypeStorage;
        }

        public void IncrementTimeInRegularJobs(CareerJobConfig job)
        {
            // Adds the job's WaitingDuration to the running total; for example, jobs of 30 and 45
            // give 75 until ClearTimeInRegularJobs resets it to 0.
            TimeInRegularJobs += job.WaitingDuration;
        }

        public void ClearTimeInRegularJobs()
        {
            TimeInRegularJobs = 0;
        }

        public void AddCompleteJob(CareerJobConfig job)
        {
            // Jobs are recorded by Id, so completing the same job again leaves the set unchanged.
            if (!CompleteJobs.Contains(job.Id))
            {
                CompleteJobs.Add(job.Id);
            }
        }

        public void IncrementLevel()
        {
            Level++;
        }

        public void SetLastFreelanceJobCompletedTme(int value)
        {
            LastFreelanceJobCompletedAt = value;
        }
    }
}
