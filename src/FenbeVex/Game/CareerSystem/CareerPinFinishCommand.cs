/*
 * Records one finished pin of a career job by adding 1 to that job config's progress in career
 * local storage, adding no error checks of its own and returning Success.
 */
using Hollywood.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerPinFinishCommand : Command
    {
        [Inject] private Config config;
        [Inject] private IResourceUtils resourceUtils;
        [Inject] private ICareerLocalStorageEntity storage;

        private readonly CareerJobConfig jobConfig;
        
        public CareerPinFinishCommand(CareerJobConfig jobConfig)
        {
            this.jobConfig = jobConfig;
        }
        
        public override CommandResult Execute()
        {
            this.storage.IncrementJobProgress(jobConfig, 1);
            
            return Success;
        }
    }
}
