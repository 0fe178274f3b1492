/*
 * Central career model that the rest of the game queries for jobs, configs, bonuses and gates
 * across three careers: journalism, photography and fashion. Init must run first. It reads the
 * career config, builds the gates model and one model per career, each tied to its storage slot
 * and to a tiers model that reads live follower points, and then sets Ready. Most queries resolve
 * a CareerType to its career model and, for jobs, resolve a CareerJobType to one of that career's
 * jobs models. Follower level and points come from the game resource model. The job events of each
 * career model are raised again through this class's own events.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Enums;
using FenbeVex.Game.CareerSystem.Gates;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;

namespace FenbeVex.Game.CareerSystem
{
    public class CareerModel : Injectable, IModel, ICareerJobsNotifier, ICareerJobsInfo, ICareerModel
    {
        [Inject]
        private GameConfig gameConfig;

        [Inject]
        private ICareerLocalStorageEntity careerStorage;

        [Inject]
        private IJobsLocalStorageEntity jobsStorage;

        [Inject]
        private ICommandExecutor commandExecutor;

        [Inject]
        private GameCanvasView gameCanvasView;

        [Inject]
        private PlayerImageModel playerImageModel;

        [Inject]
        private LocationConfigCollection locationConfigs;

        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private IGameResourceModel resModel;

        [Inject]
        private IStoryQuestsModel storyQuestsModel;

        /// <summary>
        /// Set in Init; queries made before Init see a null config and null career models.
        /// </summary>
        private CareerConfig careerConfig;

        private ICareerTypeModel journalismModel;

        private ICareerTypeModel photographyModel;

        private ICareerTypeModel fashionModel;

        private ICareerTutorialModel fashionTutorialModel;

        private ICareerGatesModel gatesModel;

        /// <summary>
        /// Becomes true at the end of Init, after all three career models exist.
        /// </summary>
        public bool Ready { get; private set; }

        public event Action<CareerJobModel, CareerJobModel> OnJobAdded;

        public event Action<CareerJobModel> OnJobActived;

        public event Action<CareerJobModel> OnJobComplete;

        public void Init()
        {
            careerConfig = gameConfig.careerConfig;
            // Gates are built before the career models and are checked against follower points,
            // which GetFollowerPoints reads at call time.
            gatesModel = new CareerGatesModel(careerConfig.Gates, storyQuestsModel);
            journalismModel = CreateCareerModel(CareerType.Journalism);
            photographyModel = CreateCareerModel(CareerType.Photography);
            fashionModel = CreateCareerModel(CareerType.Fashion);
            Ready = true;
        }

        public CareerConfig GetCareerConfig()
        {
            return careerConfig;
        }

        public CareerJobModel[] GetNewJobs(CareerType type, CareerJobType jobType)
        {
            return ResolveJobsModel(type, jobType).GetNewJobs();
        }

        public CareerJobModel[] GetActiveJobs(CareerType type, CareerJobType jobType)
        {
            return ResolveJobsModel(type, jobType).GetActiveJobs();
        }

        /// <summary>
        /// Throws ArgumentException for any type other than the three careers.
        /// </summary>
        public CareerSpecializationConfig GetConfig(CareerType type)
        {
            switch (type)
            {
                case CareerType.Journalism:
                    return careerConfig.Journalism;
                case CareerType.Photography:
                    return careerConfig.Photography;
                case CareerType.Fashion:
                    return careerConfig.Fashion;
                default:
                    throw new ArgumentException("Type missed " + type);
            }
        }

        /// <summary>
        /// Matches either the followers resource or the level resource of a career, checking
        /// journalism, then photography, then fashion; a resource that belongs to none of them
        /// throws.
        /// </summary>
        public CareerSpecializationConfig GetConfig(GameResourceConfig followerConfig)
        {
            if (careerConfig.Journalism.FollowersResourceConfig == followerConfig || careerConfig.Journalism.LevelResourceConfig == followerConfig)
            {
                return careerConfig.Journalism;
            }
            if (careerConfig.Photography.FollowersResourceConfig == followerConfig || careerConfig.Photography.LevelResourceConfig == followerConfig)
            {
                return careerConfig.Photography;
            }
            if (careerConfig.Fashion.FollowersResourceConfig == followerConfig || careerConfig.Fashion.LevelResourceConfig == followerConfig)
            {
                return careerConfig.Fashion;
            }
            throw new Exception("could not find career specialization for resource: " + followerConfig.name);
        }

        public GameResourceConfig GetLevelConfig(GameResourceConfig pointsConfig)
        {
            // A level resource also finds its career here, so the check below is what rejects it;
            // only a followers resource yields that career's level resource.
            CareerSpecializationConfig config = GetConfig(pointsConfig);
            if (config.FollowersResourceConfig != pointsConfig)
            {
                throw new Exception($"could not find followers level config for points config: {pointsConfig.name}");
            }
            return config.LevelResourceConfig;
        }

        public CareerPinConfigsCollection GetPinConfigs(CareerType type)
        {
            return ResolveCareerModel(type).PinsConfig;
        }

        public int GetFollowersBonus(CareerType type)
        {
            // The bonus is the career's stored bonus plus the bonus of each home office item whose
            // first gear bonus entry is for this career. For example, a stored 5 and two such
            // items giving 3 and 2 return 10. Items with no gear bonus, or whose first entry names
            // another career, add nothing, and later entries are not read.
            int followersBonus = ResolveCareerModel(type).Storage.FollowersBonus;
            List<HomeItemConfig> itemList = playerImageModel.GetItemList(locationConfigs.HomeOfficeLocation);
            foreach (HomeItemConfig item in itemList)
            {
                if (item.careerGearBonus != null && item.careerGearBonus.Length != 0 && item.careerGearBonus[0].careerType == type)
                {
                    followersBonus += item.careerGearBonus[0].CareerFollowerBonus;
                }
            }
            return followersBonus;
        }

        public int GetCashBonus(CareerType type)
        {
            // Same rule as GetFollowersBonus, but it sums CareerCashBonus instead.
            int cashBonus = ResolveCareerModel(type).Storage.CashBonus;
            List<HomeItemConfig> itemList = playerImageModel.GetItemList(locationConfigs.HomeOfficeLocation);
            foreach (HomeItemConfig item in itemList)
            {
                if (item.careerGearBonus != null && item.careerGearBonus.Length != 0 && item.careerGearBonus[0].careerType == type)
                {
                    cashBonus += item.careerGearBonus[0].CareerCashBonus;
                }
            }
            return cashBonus;
        }

        public int GetCashReward(CareerJobModel job)
        {
            int cashBonus = GetCashBonus(job.Config.CareerType);
            // Takes the first reward whose resource id equals the Cash value and adds the career's
            // cash bonus to its absolute amount; for example, 100 plus 15 gives 115.
            int absValue = job.Config.Rewards.Find((GameResourceTransaction rew) => rew.resource.id == (int)GameResourceEnum.Cash, null).AbsValue;
            return absValue + cashBonus;
        }

        public int GetFollowerLevel(CareerType type)
        {
            CareerSpecializationConfig config = GetConfig(type);
            // Follower level and points are read from the resource model on each call and are
            // never cached here.
            return resModel.GetCurrentValue(config.LevelResourceConfig.id);
        }

        public int GetFollowerPoints(CareerType type)
        {
            CareerSpecializationConfig config = GetConfig(type);
            return resModel.GetCurrentValue(config.FollowersResourceConfig.id);
        }

        public bool IsGateReached(CareerType type)
        {
            return gatesModel.IsGateReached(GetFollowerPoints(type));
        }

        public int GetEpisodeIndexToUnblockGate(CareerType type)
        {
            return gatesModel.GetEpisodeIndexToUnblock(GetFollowerPoints(type));
        }

        public int GetGateIndex(CareerType type)
        {
            return gatesModel.GetGateIndex(GetFollowerPoints(type));
        }

        /// <summary>
        /// Results are grouped by career in the order journalism, fashion, photography, each
        /// listing regular, then freelance, then training jobs. A career whose model is still null
        /// is skipped, so before Init the list is empty.
        /// </summary>
        public List<CareerJobModel> GetAllActiveJobs()
        {
            List<CareerJobModel> list = new List<CareerJobModel>();
            if (journalismModel != null)
            {
                list.AddRange(GetActiveJobs(CareerType.Journalism, CareerJobType.Regular));
                list.AddRange(GetActiveJobs(CareerType.Journalism, CareerJobType.Freelance));
                list.AddRange(GetActiveJobs(CareerType.Journalism, CareerJobType.Training));
            }
            if (fashionModel != null)
            {
                list.AddRange(GetActiveJobs(CareerType.Fashion, CareerJobType.Regular));
                list.AddRange(GetActiveJobs(CareerType.Fashion, CareerJobType.Freelance));
                list.AddRange(GetActiveJobs(CareerType.Fashion, CareerJobType.Training));
            }
            if (photographyModel != null)
            {
                list.AddRange(GetActiveJobs(CareerType.Photography, CareerJobType.Regular));
                list.AddRange(GetActiveJobs(CareerType.Photography, CareerJobType.Freelance));
                list.AddRange(GetActiveJobs(CareerType.Photography, CareerJobType.Training));
            }
            return list;
        }

        /// <summary>
        /// Same grouping as GetAllActiveJobs, without the training jobs.
        /// </summary>
        public List<CareerJobModel> GetRegularAndFreelanceJobs()
        {
            List<CareerJobModel> list = new List<CareerJobModel>();
            if (journalismModel != null)
            {
                list.AddRange(GetActiveJobs(CareerType.Journalism, CareerJobType.Regular));
                list.AddRange(GetActiveJobs(CareerType.Journalism, CareerJobType.Freelance));
            }
            if (fashionModel != null)
            {
                list.AddRange(GetActiveJobs(CareerType.Fashion, CareerJobType.Regular));
                list.AddRange(GetActiveJobs(CareerType.Fashion, CareerJobType.Freelance));
            }
            if (photographyModel != null)
            {
                list.AddRange(GetActiveJobs(CareerType.Photography, CareerJobType.Regular));
                list.AddRange(GetActiveJobs(CareerType.Photography, CareerJobType.Freelance));
            }
            return list;
        }

        public bool HasActiveJobs()
        {
            return journalismModel.HasActiveJobs() || photographyModel.HasActiveJobs() || fashionModel.HasActiveJobs();
        }

        public bool HasActiveTraining()
        {
            // Filters by each job config's JobType, not by which jobs model the job came from.
            List<CareerJobModel> source = GetAllActiveJobs().FindAll((CareerJobModel x) => x.Config.JobType == CareerJobType.Training);
            return source.Count > 0;
        }

        private ICareerTypeModel CreateCareerModel(CareerType type)
        {
            AbstractCareerTypeModel abstractCareerTypeModel;
            switch (type)
            {
                case CareerType.Journalism:
                    abstractCareerTypeModel = new JournalismCareerModel();
                    break;
                case CareerType.Photography:
                    abstractCareerTypeModel = new PhotographyCareerModel();
                    break;
                case CareerType.Fashion:
                    abstractCareerTypeModel = new FashionCareerModel();
                    break;
                default:
                    throw new NotImplementedException();
            }
            // The tiers model receives a lambda that captures type, so it reads follower points
            // fresh each time instead of using a value fixed at Init.
            abstractCareerTypeModel.Init(careerStorage.GetSotage(type), jobsStorage, careerConfig, GetConfig(type), gameCanvasView.transform, new CareerTiersModel(careerConfig.Tiers, () => GetFollowerPoints(type)));
            // Each event from a career model is passed on unchanged, so subscribers to this model
            // receive jobs from every career without knowing the career models.
            abstractCareerTypeModel.OnJobAdded += (CareerJobModel x, CareerJobModel y) =>
            {
                this.OnJobAdded.Dispatch(x, y);
            };
            abstractCareerTypeModel.OnJobActived += (CareerJobModel x) =>
            {
                this.OnJobActived.Dispatch(x);
            };
            abstractCareerTypeModel.OnJobComplete += (CareerJobModel x) =>
            {
                this.OnJobComplete.Dispatch(x);
            };
            return abstractCareerTypeModel;
        }

        private ICareerTypeModel ResolveCareerModel(CareerType type)
        {
            switch (type)
            {
                case CareerType.Journalism:
                    return journalismModel;
                case CareerType.Photography:
                    return photographyModel;
                case CareerType.Fashion:
                    return fashionModel;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Maps a job type to the matching jobs model of the career; an unhandled value of either
        /// enum throws NotImplementedException.
        /// </summary>
        private IJobsModel ResolveJobsModel(CareerType type, CareerJobType jobType)
        {
            ICareerTypeModel careerTypeModel = ResolveCareerModel(type);
            switch (jobType)
            {
                case CareerJobType.Regular:
                    return careerTypeModel.RegularJobsModel;
                case CareerJobType.Training:
                    return careerTypeModel.TrainingJobsModel;
                case CareerJobType.Freelance:
                    return careerTypeModel.FreelanceJobsModel;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
