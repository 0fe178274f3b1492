/*
 * Gathers every saved sub-model of the game into one object that IStorageManager loads and saves
 * and Json.NET serializes. Init must come first, since it stores the container and resolves the
 * storage. Then either LoadModel, whose callback fills in missing sub-models, registers them in
 * the container and raises OnModelReady, or InitEmptySubModels, which starts from fresh sub-models
 * and registers them without raising the event. InitModelConfigs then feeds configuration into the
 * player image and quest models, and FlushChanges writes the whole object back through the
 * storage.
 */
using UnityEngine;
using System;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.UserSystem;
using FenbeVex.StorageSystem;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.ReminderSystem;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Cheating;
using FenbeVex.FarmSystem;
using UnityEngine.UI;
using Newtonsoft.Json;
using FenbeVex.Core.Patterns.Clone;
using System.Collections.Concurrent;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine;
using FenbeVex.ClickRecorderSystem;
using FenbeVex.LocationSystem;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using FenbeVex;
using FenbeVex.Audio;
using FenbeVex.Patterns;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.IoC.Events;
using FenbeVex.RelationshipSystem;
using FenbeVex.Controller;
using FenbeVex.Store;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.CheckpointSystem;
using FenbeVex.Game.CareerSystem;
using FenbeVex.RomanceSystem;

namespace Hollywood.Models
{
    public class GlobalModel : ICloneable<GlobalModel>, IStateModel, Injectable, IModel
    {
        /// <summary>
        /// Static, so Json.NET does not write these names into the saved model.
        /// </summary>
        public static string modelFileName = "GlobalModel.mz";
        public static string modelBackupFileName = "GlobalModel.bak";

        /// <summary>
        /// Copied by Clone and SetModels and set to 0 by InitEmptySubModels.
        /// </summary>
        public int stateVersion;

        public int dataVersion = 0; //the version of the model structure ( only changes if models are added or removed)

        public ClickRecorderModel clickRecorderModel;
        public UserDataModel user;
        public QuestsModel questsModel;
        public GameResourceModel gameResources;
        public LocationModel locationsModel;
        public CheckpointModel checkpointModel;
        public PlayerImageModel playerImage;
        public CharacterClothesModel dressUpModel;
        public AudioModel audioModel;

        public TimeProviderModel timeProviderModel;
        public RomanticAppointmentsModel romanticAppointmentsModel;
        public ReminderSystemModel reminderSystemModel;
        public CharactersModel charactersModel;
        public CheatingModel cheatingModel;
        public StoreTransactionsModel storeTransactions;
        public RomanceGestureModel romanceGestureModel;
        public FarmPinStates farmPinStates;

        public CareerLocalStorageEntity careerStorage;
        public JobsLocalStorageEntity jobsStorage;

        public RomanceModel romanceModel;

        /// <summary>
        /// Private, so Json.NET's default rules leave it and container out of the JSON; it is
        /// resolved in Init or replaced through SetStorage.
        /// </summary>
        private IStorageManager storage;

        [JsonIgnore]
        public bool isLoaded { get; private set; }

        public event Action OnModelReady;

        private IContainer container;

        [JsonIgnore]
        private int flushCounter = 0;

        public void Init(IContainer container)
        {
            this.container = container;
            storage = this.Resolve<IStorageManager>();
        }

        /// <summary>
        /// Results arrive through OnModelLoaded; sub-models should not be read until OnModelReady
        /// fires or isLoaded is true.
        /// </summary>
        public virtual void LoadModel()
        {
            storage.Load(OnModelLoaded);
        }

        /// <summary>
        /// Passes no callback and leaves the sub-models held in memory unchanged.
        /// </summary>
        public void Reset()
        {
            storage.Reset(null);
        }

        /// <summary>
        /// Builds a deep copy by calling Clone on each sub-model, so each one must be non-null. The
        /// copy gets no storage, container or OnModelReady subscribers, and its isLoaded stays
        /// false, so it cannot load, save or register itself.
        /// </summary>
        public GlobalModel Clone()
        {
            var model = new GlobalModel();
            model.stateVersion = stateVersion;
            model.dataVersion = dataVersion;
            model.clickRecorderModel = clickRecorderModel.Clone();
            model.user = user.Clone();
            model.questsModel = questsModel.Clone();
            model.gameResources = gameResources.Clone();
            model.locationsModel = locationsModel.Clone();
            model.checkpointModel = checkpointModel.Clone();
            model.playerImage = playerImage.Clone();
            model.dressUpModel = dressUpModel.Clone();
            model.audioModel = audioModel.Clone();
            model.timeProviderModel = timeProviderModel.Clone();
            model.romanticAppointmentsModel = romanticAppointmentsModel.Clone();
            model.reminderSystemModel = reminderSystemModel.Clone();
            model.charactersModel = charactersModel.Clone();
            model.cheatingModel = cheatingModel.Clone();
            model.storeTransactions = storeTransactions.Clone();
            model.romanceGestureModel = romanceGestureModel.Clone();
            model.farmPinStates = farmPinStates.Clone();
            model.careerStorage = careerStorage.Clone();
            model.romanceModel = romanceModel.Clone();
            model.jobsStorage = jobsStorage.Clone();
            return model;
        }

        /// <summary>
        /// SetModels runs before RegisterSubModels so the container receives the loaded instances,
        /// and isLoaded is set before OnModelReady so listeners already see it true.
        /// </summary>
        void OnModelLoaded(string error, GlobalModel model)
        {
            SetModels(model);

            ValidateModels();
            isLoaded = true;

            RegisterSubModels();

            OnModelReady.Dispatch();
        }

        /// <summary>
        /// A null model is treated as a new GlobalModel, so every sub-model becomes a fresh
        /// instance and both versions become 0. Non-null sub-models are assigned by reference, so
        /// this object shares them with the loaded one rather than copying them.
        /// </summary>
        void SetModels(GlobalModel model)
        {
            model = model ?? new GlobalModel();

            this.stateVersion = model.stateVersion;
            this.dataVersion = model.dataVersion;

            this.clickRecorderModel = model.clickRecorderModel ?? new ClickRecorderModel();
            this.user = model.user ?? new UserDataModel();
            this.questsModel = model.questsModel ?? new QuestsModel();
            this.gameResources = model.gameResources ?? new GameResourceModel();
            this.locationsModel = model.locationsModel ?? new LocationModel();
            this.checkpointModel = model.checkpointModel ?? new CheckpointModel();
            this.playerImage = model.playerImage ?? new PlayerImageModel();
            this.dressUpModel = model.dressUpModel ?? new CharacterClothesModel();
            this.audioModel = model.audioModel ?? new AudioModel();

            this.timeProviderModel = model.timeProviderModel ?? new TimeProviderModel();
            this.romanticAppointmentsModel = model.romanticAppointmentsModel ?? new RomanticAppointmentsModel();
            this.reminderSystemModel = model.reminderSystemModel ?? new ReminderSystemModel();
            this.charactersModel = model.charactersModel ?? new CharactersModel();
            this.cheatingModel = model.cheatingModel ?? new CheatingModel();
            this.storeTransactions = model.storeTransactions ?? new StoreTransactionsModel();
            this.romanceGestureModel = model.romanceGestureModel ?? new RomanceGestureModel();
            this.farmPinStates = model.farmPinStates ?? new FarmPinStates();
            this.romanceModel = model.romanceModel ?? new RomanceModel();
            this.careerStorage = model.careerStorage ?? new CareerLocalStorageEntity();
            this.jobsStorage = model.jobsStorage ?? new JobsLocalStorageEntity();
        }

        void ValidateModels()
        {
        }

        /// <summary>
        /// Resets both versions to 0, replaces every sub-model with a new instance and registers
        /// them, but neither sets isLoaded nor raises OnModelReady.
        /// </summary>
        public void InitEmptySubModels()
        {
            stateVersion = 0;
            dataVersion = 0;
            clickRecorderModel = new ClickRecorderModel();
            user = new UserDataModel();
            questsModel = new QuestsModel();
            gameResources = new GameResourceModel();
            locationsModel = new LocationModel();
            checkpointModel = new CheckpointModel();
            playerImage = new PlayerImageModel();
            dressUpModel = new CharacterClothesModel();
            audioModel = new AudioModel();
            timeProviderModel = new TimeProviderModel();
            romanticAppointmentsModel = new RomanticAppointmentsModel();
            reminderSystemModel = new ReminderSystemModel();
            charactersModel = new CharactersModel();
            cheatingModel = new CheatingModel();
            storeTransactions = new StoreTransactionsModel();
            romanceGestureModel = new RomanceGestureModel();
            farmPinStates = new FarmPinStates();
            romanceModel = new RomanceModel();
            careerStorage = new CareerLocalStorageEntity();
            jobsStorage = new JobsLocalStorageEntity();
            RegisterSubModels();
        }

        /// <summary>
        /// Requires Init to have stored the container. Seventeen sub-models are registered, several
        /// under interfaces such as IQuestsModel, IGameResourceModel and IRomanceModel that other
        /// classes inject; storeTransactions, romanceGestureModel and farmPinStates are not
        /// registered here.
        /// </summary>
        void RegisterSubModels()
        {
            container.RegisterSingelton<ClickRecorderModel>(clickRecorderModel);
            container.RegisterSingelton<UserDataModel>(user);
            container.RegisterSingelton<IQuestsModel>(questsModel);
            container.RegisterSingelton<IGameResourceModel>(gameResources);
            container.RegisterSingelton<LocationModel>(locationsModel);
            container.RegisterSingelton<ICheckpointModel>(checkpointModel);
            container.RegisterSingelton<PlayerImageModel>(playerImage);
            container.RegisterSingelton<ICharacterClothesModel>(dressUpModel);
            container.RegisterSingelton<AudioModel>(audioModel);
            container.RegisterSingelton<TimeProviderModel>(timeProviderModel);
            container.RegisterSingelton<RomanticAppointmentsModel>(romanticAppointmentsModel);
            container.RegisterSingelton<ReminderSystemModel>(reminderSystemModel);
            container.RegisterSingelton<CharactersModel>(charactersModel);
            container.RegisterSingelton<CheatingModel>(cheatingModel);
            container.RegisterSingelton<IRomanceModel>(romanceModel);
            container.RegisterSingelton<ICareerLocalStorageEntity>(careerStorage);
            container.RegisterSingelton<IJobsLocalStorageEntity>(jobsStorage);
        }

        /// <summary>
        /// Needs Init and set sub-models, because it resolves Config through the container and
        /// calls into playerImage and questsModel; the quest model receives the container together
        /// with the quest collection and seasons.
        /// </summary>
        public void InitModelConfigs()
        {
            Config config = this.Resolve<Config>();

            GameResourceConfig playerImageConfig = config.GameResources.GetGameResource(FenbeVex.Enums.GameResourceEnum.PlayerImage);
            playerImage.SetGameResources(playerImageConfig);

            questsModel.LoadData(container, config.QuestCollection, config.Seasons);
        }


        /// <summary>
        /// Hands this whole object to the storage with no completion callback.
        /// </summary>
        public virtual void FlushChanges()
        {
            storage.Save(this, null);
        }

        /// <summary>
        /// Indented JSON of the public state; fields marked [JsonIgnore] and private fields are
        /// left out.
        /// </summary>
        public string ToJson()
        {
            string json = JsonConvert.SerializeObject(this, Formatting.Indented);
            return json;
        }

        /// <summary>
        /// Init assigns storage as well, so a value set here before Init is overwritten by the
        /// resolved one.
        /// </summary>
        public void SetStorage(IStorageManager value)
        {
            storage = value;
        }
    }
}
