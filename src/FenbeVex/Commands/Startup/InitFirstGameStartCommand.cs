/*
 * On the first start of a game, seeds the player's state from the configured default state, then
 * records the start time on every run. It sets the energy timestamp, the quest location and the
 * romantic interest, grants the starting energy, cash and hard currency in one in-game transaction
 * batch, and adds and selects the default furniture. It then sets up story quests and the
 * grind-quest cap, gives every configured character and location its initial lock and visibility
 * state, and reports the current episode start to tracking. The three models come through the
 * constructor; the other dependencies are injected.
 */
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using FenbeVex.Game.Characters;

namespace FenbeVex.Commands.Startup
{
    public class InitFirstGameStartCommand : Command
    {
        [Inject]
        private ITrackingUtilities trackUtil;
        [Inject]
        private IQuestsModel questsModel;
        [Inject]
        private IQuestUtilities questUtils;
        [Inject]
        private Config config;
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private IResourceUtils resUtils;

        private readonly UserDataModel userDataModel;
        private readonly LocationModel locationModel;
        private readonly PlayerImageModel playerImage;

        public InitFirstGameStartCommand(UserDataModel userDataModel, LocationModel locationModel, PlayerImageModel playerImage)
        {
            this.userDataModel = userDataModel;
            this.locationModel = locationModel;
            this.playerImage = playerImage;
        }

        public override CommandResult Execute()
        {
            // Everything inside this branch runs only on a first start; on later starts only the
            // start timestamp below is written.
            if(userDataModel.IsFirstStart)
            {
                GameConfigDefaultState state = config.DefaultState;

                userDataModel.lastEmptyEnergyAt = timeProvider.Timestamp;
                // The starting quest location is the location of the first episode of the first
                // season, in config order.
                locationModel.QuestCurrentLocationId = config.Seasons.First().episodes.First().location.id;
                userDataModel.RomanticInterest = state.defaultRomanticInterest;

                TransactionBatch trans;
                // The batch is built here but applied only after the default furniture has been
                // added and selected.
                trans = new TransactionBatch
                {
                     transaction = new[]
                     {
                         GameResourceEnum.Energy.ToTransaction(config.GameResources, config.DefaultState.initialEnergy),
                         GameResourceEnum.Cash.ToTransaction(config.GameResources, config.DefaultState.initialCash),
                         GameResourceEnum.Diamonds.ToTransaction(config.GameResources, config.DefaultState.initialHardCurrency)
                     },
                    type = TransactionBatchType.InGame
                };

                if (state.defaultFurnitureItems != null)
                {
                    foreach (var item in state.defaultFurnitureItems)
                    {
                        playerImage.AddItem(item);
                        // Each default item is both added to the player image and selected for its
                        // location and item type, so it starts in use, not just owned.
                        playerImage.SelectItem(item.location, item.ItemType, item);
                    }
                }

                resUtils.ApplyTransactions(trans);

                questsModel.activeGrindQuestsMaxAmount = config.DefaultState.initialGrindQuestsActiveMaxAmount;
                questUtils.InitStoryQuestsDefaultValues();

                foreach (CharacterConfig characterCfg in config.Characters.characters)
                {
                    // Characters not marked locked start unlocked.
                    CharacterState characterState = characterCfg.locked ? CharacterState.Locked : CharacterState.Unlocked;
                    userDataModel.ChangeCharacterState(characterCfg.id, characterState);
                }

                // An unlocked location is also opened before its state is set; a locked one is not
                // opened.
                foreach (LocationConfig locationConfig in config.Locations.locations)
                {
                    LocationState lockState;
                    if (locationConfig.locked)
                        lockState = LocationState.Locked;
                    else
                    {
                        lockState = LocationState.Unlocked;
                        locationModel.OpenLocation(locationConfig.id);
                    }
                    LocationVisibilityState visibilityState = locationConfig.hide ? LocationVisibilityState.Hide : LocationVisibilityState.Show;
                    locationModel.ChangeLocationState(locationConfig, lockState, visibilityState);
                }

                // Read after InitStoryQuestsDefaultValues, so the tracked episode id is the one
                // that call leaves in the story quest model.
                trackUtil.EpisodeStart(questsModel.StoryQuestModel.currentEpisodeId);
            }

            // Runs on every start, whether or not it is the first.
            userDataModel.SetStartedAt(timeProvider.Timestamp);
            return new CommandResult(isSuccessful: true, isFlushAllow: true);
        }
    }
}
