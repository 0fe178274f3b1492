/*
 * One career type's model: separate job models for regular, training and freelance jobs, plus pin
 * configs, specialization config, storage and job events.
 */
namespace FenbeVex.Game.CareerSystem
{
    public interface ICareerTypeModel : ICareerJobsNotifier, ICareerJobsInfo
    {
        IJobsModel RegularJobsModel { get; }
        IJobsModel TrainingJobsModel { get; }
        IJobsModel FreelanceJobsModel { get; }
        CareerPinConfigsCollection PinsConfig { get; }
        CareerSpecializationConfig Config { get; }
        CareerTypeStorage Storage { get; }

    }
}
