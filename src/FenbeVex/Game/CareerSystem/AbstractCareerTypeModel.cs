/*
 * Base model for one career type that builds and owns three jobs models: regular, training and
 * freelance. Init must be called once before use. It stores the configs and storages, loads the
 * pin configs from the subclass's PinsConfigPath, then builds each jobs model with its tutorial
 * and job-config models. It then initializes each jobs model and forwards that model's job events
 * through this object's own events. Subclasses supply Type and PinsConfigPath and can replace the
 * tutorial model for each job type.
 */
using System;
using FenbeVex.Game.CareerSystem.Gates;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem
{
    public abstract class AbstractCareerTypeModel : ICareerTypeModel, ICareerJobsNotifier, ICareerJobsInfo
    {
        public event Action<CareerJobModel, CareerJobModel> OnJobAdded;
        public event Action<CareerJobModel> OnJobActived;
        public event Action<CareerJobModel> OnJobComplete;

        public IJobsModel RegularJobsModel { get; private set; }
        public IJobsModel TrainingJobsModel { get; private set; }
        public IJobsModel FreelanceJobsModel { get; private set; }
        public CareerPinConfigsCollection PinsConfig { get; private set; }
        public CareerSpecializationConfig Config { get; private set; }
        public CareerTypeStorage Storage { get; private set; }

        protected IJobsLocalStorageEntity JobsStorage;
        protected Transform FsmContainer;
        protected ICareerTiersModel TiersModel;
        protected CareerConfig CareerConfig;

        public abstract CareerType Type { get; }
        public abstract string PinsConfigPath { get; }

        /// <summary>
        /// The fields are assigned before any model is built, because BuildJobsModel and
        /// BuildJobGenerationModel read Type, Config, FsmContainer, Storage, TiersModel and
        /// CareerConfig.
        /// </summary>
        public void Init(CareerTypeStorage storage, IJobsLocalStorageEntity jobsStorage, CareerConfig careerConfig,
            CareerSpecializationConfig config, Transform fsmContainer, ICareerTiersModel tiersModel)
        {
            Config = config;
            CareerConfig = careerConfig;
            Storage = storage;
            JobsStorage = jobsStorage;
            FsmContainer = fsmContainer;
            TiersModel = tiersModel;

            PinsConfig = new CareerPinConfigsCollection(PinsConfigPath);
            PinsConfig.Inject(null);
            
            RegularJobsModel = InitJobModel(BuildJobsModel(CareerJobType.Regular));
            TrainingJobsModel = InitJobModel(BuildJobsModel(CareerJobType.Training));
            FreelanceJobsModel = InitJobModel(BuildJobsModel(CareerJobType.Freelance));
        }

        public bool HasActiveJobs()
        {
            // Training jobs are not checked; only regular and freelance jobs count as active here.
            return RegularJobsModel.HasActiveJobs() || FreelanceJobsModel.HasActiveJobs();
        }

        /// <summary>
        /// The jobs model's Init runs before the forwarding handlers are attached, so any event it
        /// raises during its own Init is not forwarded.
        /// </summary>
        private IJobsModel InitJobModel(IJobsModel jobModel)
        {
            jobModel.Init();
            jobModel.OnJobAdded += (x, y) => OnJobAdded.Dispatch(x, y);
            jobModel.OnJobActived += x => OnJobActived.Dispatch(x);
            jobModel.OnJobComplete += x => OnJobComplete.Dispatch(x);
            return jobModel;
        }

        private IJobsModel BuildJobsModel(CareerJobType jobType)
        {
            switch (jobType)
            {
                case CareerJobType.Regular:
                    return new RegularJobsModel(Type, Config, FsmContainer, BuildTutorialModel(jobType), BuildJobGenerationModel(jobType));
                case CareerJobType.Training:
                    return new TrainingJobsModel(Type, Config, FsmContainer, BuildTutorialModel(jobType), BuildJobGenerationModel(jobType));
                case CareerJobType.Freelance:
                    // Only the freelance model takes a cooldown, which is read from the shared
                    // CareerConfig.
                    return new FreelanceJobsModel(CareerConfig.FreelanceJobCooldownTime, Type, Config, FsmContainer, BuildTutorialModel(jobType), BuildJobGenerationModel(jobType));
            }

            // Reached for any CareerJobType value other than the three handled cases.
            throw new ArgumentOutOfRangeException(nameof(jobType));
        }

        /// <summary>
        /// Called twice for regular jobs, once for the jobs model and once for its config model,
        /// and once each for training and freelance. An override that creates a new object per call
        /// therefore gives the regular jobs model and its config model separate instances; the base
        /// returns CareerTutorialModel.Empty for every type.
        /// </summary>
        protected virtual ICareerTutorialModel BuildTutorialModel(CareerJobType jobType)
        {
            return CareerTutorialModel.Empty;
        }

        private ICareerJobConfigsModel BuildJobGenerationModel(CareerJobType jobType)
        {
            switch (jobType)
            {
                case CareerJobType.Regular:
                    return new CareerRagularConfigsModel(Config, Storage, BuildTutorialModel(jobType), TiersModel);
                case CareerJobType.Training:
                    return new CareerTrainingConfigsModel(Config, TiersModel);
                case CareerJobType.Freelance:
                    return new CareerFreelanceConfigsModel(Config, TiersModel);
            }

            return null;
        }
    }
}
