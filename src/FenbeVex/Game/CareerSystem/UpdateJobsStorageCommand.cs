/*
 * Serializes each job's CareerJobData to JSON and stores all the strings under the given key in a
 * single call.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using Newtonsoft.Json;

namespace FenbeVex.Game.CareerSystem
{
	public class UpdateJobsStorageCommand : Command
	{
		[Inject]
		private IJobsLocalStorageEntity storage;

		private string key;
		private CareerJobModel[] jobs;

		public UpdateJobsStorageCommand(string key, CareerJobModel[] jobs)
		{
			this.key = key;
			this.jobs = jobs;
		}

		public override CommandResult Execute()
		{
			var stringJobs = new string[jobs.Length];

			for (var i = 0; i < stringJobs.Length; i++)
			{
				// A null job leaves a null string in the same slot, which keeps the positions
				// aligned with the input.
				if (jobs[i] == null)
				{
					continue;
				}

				stringJobs [i] = JsonConvert.SerializeObject (jobs [i].GetData ());
			}

			storage.SetJobs(key, stringJobs);

			return new CommandResult (true, true);
		}
	}
}
