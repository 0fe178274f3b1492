/*
 * Sits in front of the romantic appointment slots for the romance screens. Reads come straight
 * from the injected appointments model. Every change (start, collect, speed up, unlock, reset)
 * goes through commands on the command executor, and most are followed by a change event for
 * listeners. A once-per-second tick from the time provider watches active appointments and raises
 * a ready event once per appointment. A checkpoint value records whether a ready slot has been
 * seen; it drives the activities pip and is cleared on each start or collect. Init must run before
 * the rest, since it sets the slot config, the ready list and the tick subscription. The class
 * also builds placeholder gesture and interest-tab data from a single character config.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.CheckpointSystem;
using FenbeVex.Enums;
using FenbeVex.Game;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.ResourcesEngine;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;
using Hollywood.Models;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.UserSystem;
using UnityEngine;

namespace FenbeVex.RelationshipSystem
{
    public class RomanticAppointmentsViewModel : FenbeVex.IoC.Injectable
    {
        /// <summary>
        /// Set by Init. Slot indices used in this class are positions in its slots array, as
        /// GetNextSlotToUnlock and UnlockSlot show.
        /// </summary>
        public RomanticAppointmentSlotsConfig SlotsConfig;
        public event Action OnActiveAppointmentsChanged;
        public event Action<RomanticAppointmentVO> OnAppointmentReadyToCollect;

        [Inject] private FenbeVex.Utilities.ITimeProvider timeProvider;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private FenbeVex.Game.GameResourceSystem.Configs.IGameResourceCollection gameResourceCollection;
        [Inject] private FenbeVex.Configs.ICharacterCollectionConfig characters;
        [Inject] private GameConfig gameConfig;
        [Inject] private IResourceUtils resUtils;
        [Inject] private RomanticAppointmentsModel appointmentsModel;
        [Inject] private UserResourceEngine.Models.IGameResourceModel resourceModel;
        [Inject] private UserDataModel userDataModel;
        [Inject] private CheckpointSystem.ICheckpointModel checkpointsModel;
        [Inject] private QuestEngine.Models.IQuestsModel questsModel;
        [Inject] private IQuestUtilities questUtils;
        [Inject] private RomanticAppointmentConfigCollection romanticConfig;
        [Inject] private IRomanticAppointmentUtilis romanticHelper;
        [Inject] private FenbeVex.Game.ApplicationModels.GlobalViewModel globalViewModel;
        [Inject] private IResourceManager resourceManager;
        [Inject] private GlobalModel globalModel;
        [Inject] private FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.IRomanceGestureViewModel _romanceGestureViewModel;
        [Inject] private FenbeVex.RomanceSystem.IRomanceModel romanceModel;

        /// <summary>
        /// Appointments whose ready event has already been raised. OnSecondUpdate fills it, and
        /// CollectAppointment removes an appointment when it is collected.
        /// </summary>
        private List<RomanticAppointmentVO> readyToCollect;
        public bool HasSeenTutorialPopup { get; internal set; }

        public RomanticAppointmentsViewModel()
        {


        }

        /// <summary>
        /// Must run before the first tick and before any collect, because OnSecondUpdate and
        /// CollectAppointment use readyToCollect and the slot methods read SlotsConfig.
        /// </summary>
        public void Init(RomanticAppointmentSlotsConfig slotConfig)
        {

            SlotsConfig = slotConfig;
            timeProvider.OnSecondUpdate += OnSecondUpdate;
            readyToCollect = new List<RomanticAppointmentVO>();
        }

        /// <summary>
        /// Opening the activities view while something is ready stores the seen flag. The pip
        /// therefore shows only while a slot is ready and the view has not been opened since the
        /// last start or collect. Example: a ready slot with the view closed and the flag at 0
        /// gives true; once the view opens, the flag becomes 1 and the result is false.
        /// </summary>
        public bool GetPipRomanceActivitiesCondition()
        {

            bool isSlotReadyToCollect = IsSlotReadyToCollect();
            if(isSlotReadyToCollect && globalViewModel.RomanceActivitiesViewIsOpen && !GetSlotReadyToCollectSeen())
            {
                SetSlotReadyToCollectSeen(true);
            }
            bool hasSeenSlotReadyToCollect = GetSlotReadyToCollectSeen();
            return isSlotReadyToCollect && !hasSeenSlotReadyToCollect;
        }

        public bool GetPipRomanceInterestCondition()
        {
            return false;
        }

        
        public bool GetPipRomanceGestureCondition()
        {
            return false;
        }

        public bool GetPipRomanceAddressBookCondition()
        {
            return false;
        }

        /// <summary>
        /// Both pip getters read the same romance model flag, so the icon pip and the tab pip
        /// always agree.
        /// </summary>
        public bool GetIsRomanceIconPipEnabledCondition()
        {
            return romanceModel.IsRomancePipEnabled;
        }

        public bool GetIsRomanceTabPipEnabledCondition()
        {
            return romanceModel.IsRomancePipEnabled;
        }
        
        /// <summary>
        /// Runs every second. The Contains check means each appointment object dispatches
        /// OnAppointmentReadyToCollect once while it stays in readyToCollect, rather than once per
        /// tick.
        /// </summary>
        private void OnSecondUpdate(float obj)
        {
            
            foreach (RomanticAppointmentVO vo in appointmentsModel.activeAppointments.Values)
            {
                if (romanticHelper.IsReadyToCollect(vo))
                {
                    if (!readyToCollect.Contains(vo))
                    {
                        readyToCollect.Add(vo);
                        OnAppointmentReadyToCollect.Dispatch(vo);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the appointments model, then runs the same three commands as MakeAvailable, in
        /// the same order.
        /// </summary>
        public void Reset()
        {
            appointmentsModel.Reset();
            commandExecutor.Execute(new InitAppointmentSlotCommand());
            commandExecutor.Execute(new AddAppointmentsToPoolCommand());
            commandExecutor.Execute(new MakeAppointmentsAvailableCommand());
        }

        public void MakeAvailable()
        {
            commandExecutor.Execute(new InitAppointmentSlotCommand());
            commandExecutor.Execute(new AddAppointmentsToPoolCommand());
            commandExecutor.Execute(new MakeAppointmentsAvailableCommand());
        }

        /// <summary>
        /// Walks the unlocked slots in list order and returns the first one with no active
        /// appointment. When every unlocked slot is busy, or none is unlocked, the result is false
        /// and next stays -1.
        /// </summary>
        public bool GetNextFreeSlot(out int next)
        {
            next = -1;
            foreach (var index in appointmentsModel.availdableSlots)
            {

                RomanticAppointmentVO active = this.GetActiveForSlot(index);
                if (active == null)
                {
                    next = index;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the lowest slot-config index that is not yet unlocked. Example: with three
        /// configured slots and unlocked slots {0, 1}, next is 2; with all of {0, 1, 2} unlocked,
        /// the result is false and next is -1.
        /// </summary>
        public bool GetNextSlotToUnlock(out int next)
        {
            next = -1;
            for (int i = 0; i < SlotsConfig.slots.Length; i++)
            {
                if (!appointmentsModel.availdableSlots.Contains(i))
                {
                    next = i;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Scans every active slot key, so any ready appointment is found whatever its slot.
        /// </summary>
        public bool GetSlotToReadyCollect(out int next)
        {
            next = -1;
            foreach (int i in appointmentsModel.activeAppointments.Keys)
            {
                if (appointmentsModel.activeAppointments.TryGetValue(i, out RomanticAppointmentVO vo))
                {
                    if (romanticHelper.IsReadyToCollect(vo))
                    {
                        next = i;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True as soon as any active appointment is ready, whatever its slot.
        /// </summary>
        public bool IsSlotReadyToCollect()
        {
            foreach (RomanticAppointmentVO vo in appointmentsModel.activeAppointments.Values)
            {
                if (romanticHelper.IsReadyToCollect(vo))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the unfinished appointment with the least time left; the &gt;= makes the later
        /// scanned slot win a tie. Uses the same key scan as GetSlotToReadyCollect.
        /// </summary>
        public bool GetSlotToSpeedup(out int next)
        {
            next = -1;
            int timeLeft = int.MaxValue;

            foreach (int i in appointmentsModel.activeAppointments.Keys)
            {
                if (appointmentsModel.activeAppointments.TryGetValue(i, out RomanticAppointmentVO vo))
                {
                    if (!romanticHelper.IsReadyToCollect(vo))
                    {
                        if (timeLeft >= romanticHelper.TimeLeft(vo))
                        {
                            next = i;
                            timeLeft = romanticHelper.TimeLeft(vo);
                        }
                    }
                }
            }

            // Both checks must pass. If the only unfinished appointment reports a time left of
            // exactly int.MaxValue, next is set but timeLeft is unchanged, so the result is false.
            if (timeLeft != int.MaxValue && next != -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the appointment and recalculates availability, then notifies listeners. It clears
        /// the seen flag last, so the activities pip can show again when this appointment becomes
        /// ready.
        /// </summary>
        public void StartAppointment(int freeSlot, RomanticAppointmentVO vo)
        {
            AddAppointmentsToSlotCommand cmd = new AddAppointmentsToSlotCommand(freeSlot, vo);
            commandExecutor.Execute(cmd);

            commandExecutor.Execute(new MakeAppointmentsAvailableCommand());
            OnActiveAppointmentsChanged.Dispatch();
            SetSlotReadyToCollectSeen(false);
        }

        /// <summary>
        /// Removes the appointment from the dispatched list before the collect command runs. The
        /// list then holds only appointments that are still active, and availability is
        /// recalculated before listeners are told.
        /// </summary>
        public void CollectAppointment(int slotId)
        {
            RomanticAppointmentVO vo = GetActiveForSlot(slotId);
            if (readyToCollect.Contains(vo))
            {
                readyToCollect.Remove(vo);
            }

            commandExecutor.Execute(new CollectAppointmentSlotCommand(slotId));
            commandExecutor.Execute(new MakeAppointmentsAvailableCommand());
            SetSlotReadyToCollectSeen(false);

            OnActiveAppointmentsChanged.Dispatch();
        }

        /// <summary>
        /// Runs the speedup command and notifies listeners. It does not itself call CanSpeedup or
        /// charge a price.
        /// </summary>
        public void Speedup(RomanticAppointmentVO vo)
        {

            SpeedupAppointmentCommand cmd = new SpeedupAppointmentCommand(vo);
            commandExecutor.Execute(cmd);
            OnActiveAppointmentsChanged.Dispatch();
        }

        public void UnlockSlot(RomanticAppointmentSlot slot)
        {
            // Array.IndexOf returns -1 for a slot that is not an element of SlotsConfig.slots, and
            // that index is passed to the command unchanged.
            int indexOf = Array.IndexOf(SlotsConfig.slots, slot);
            
            commandExecutor.Execute(new UnlockAppointmentSlotCommand(indexOf, slot.unlockPrice));
        }

        /// <summary>
        /// A negative price always gives false. A price of 0, as during the unfinished appointment
        /// tutorial, gives true with any diamond count. Example: a price of 5 against 3 diamonds
        /// gives false.
        /// </summary>
        public bool CanSpeedup(RomanticAppointmentVO vo)
        {
            int price = GetSpeedUpPrice(vo);

            if (price >= 0)
            {
                int diamonds = resUtils.GetValue(GameResourceEnum.Diamonds);
                return diamonds >= price;
            }
            return false;
        }

        public GameResourceTransaction GetSpeedupTransaction(RomanticAppointmentVO vo)
        {
            int price = GetSpeedUpPrice(vo);
            GameResourceConfig config = gameResourceCollection.GetGameResource(GameResourceEnum.Diamonds);
            // The price is negated so the transaction is a debit. Example: a price of 12 yields a
            // diamonds transaction of -12, and a tutorial price of 0 yields 0.
            GameResourceTransaction transaction = new GameResourceTransaction(config, -price);
            return transaction;
        }

        /// <summary>
        /// Free only while the tutorial quest is the appointment tutorial and is not finished.
        /// Otherwise the game config turns the remaining time into a diamond price.
        /// </summary>
        public int GetSpeedUpPrice(RomanticAppointmentVO vo)
        {
            QuestModel tutorial = questUtils.GetTutorialQuest();
            if (tutorial != null)
            {
                if (tutorial.config.IsAppointmentTutorial() && !tutorial.IsFinished)
                {
                    return 0;
                }
            }
            return gameConfig.GetTimeSkipPrice(romanticHelper.TimeLeft(vo));
        }

        public bool IsSlotLocked(int slotId)
        {
            return !appointmentsModel.availdableSlots.Contains(slotId);
        }

        /// <summary>
        /// Unlike GetSpeedUpPrice, this does not check IsFinished, so it stays true after the
        /// appointment tutorial quest finishes while that quest is still the tutorial quest.
        /// </summary>
        public bool IsTutorialActive()
        {
            QuestModel tutorial = questUtils.GetTutorialQuest();
            if (tutorial != null)
            {
                return tutorial.config.IsAppointmentTutorial();
            }
            return false;
        }

        /// <summary>
        /// A slot whose unlock price is 0 or negative always gives false. Example: a price of 20
        /// with 25 diamonds gives true, and with 10 diamonds gives false.
        /// </summary>
        public bool CanUnlockSlot(RomanticAppointmentSlot slot)
        {
            if (slot.unlockPrice > 0)
            {
                int diamonds = resUtils.GetValue(GameResourceEnum.Diamonds);
                return diamonds >= slot.unlockPrice;
            }
            return false;
        }

        /// <summary>
        /// Returns the model's own dictionary rather than a copy, so changes made by callers go
        /// straight into the model; the list getters below behave the same way.
        /// </summary>
        public Dictionary<int, RomanticAppointmentVO> GetActiveAppointments()
        {
            return appointmentsModel.activeAppointments;
        }

        /// <summary>
        /// When the slot has no active appointment, all three outputs are null. Otherwise the
        /// config is looked up from the appointment and the reward from that config.
        /// </summary>
        public void GetActiveForSlot(int i, out RomanticAppointmentVO appointment, out RomanticAppointmentConfig config, out RomanticAppointmentReward rewards)
        {
            appointment = appointmentsModel.GetActiveAppointment(i);
            config = null;
            rewards = null;
            if (appointment != null)
            {
                config = romanticConfig.GetConfig(appointment);
                rewards = romanticConfig.GetReward(config);
            }
          
        }

        public List<int> GetAvailableSlots()
        {
            return appointmentsModel.availdableSlots;
        }

        public List<RomanticAppointmentVO> GetAppointmentsPool()
        {
            return appointmentsModel.appointmentsPool;
        }
        
        public List<RomanticAppointmentVO> GetAvailable()
        {
            return appointmentsModel.availableAppointments;
        }

        public RomanticAppointmentVO GetActiveForSlot(int slot)
        {
            return appointmentsModel.GetActiveAppointment(slot);
        }

        /// <summary>
        /// The only return is true; when no character matches the user's romantic interest, the
        /// method throws. The level and points come from the character's relationship resources,
        /// and maxPoints is the game config's points total for the current level.
        /// </summary>
        public bool RomanticCharacterInfo(out CharacterConfig character, out int level, out int points, out int maxPoints)
        {

            character = characters.GetRomanticInterestConfig(userDataModel.RomanticInterest);
            if (character)
            {
                level = resourceModel.GetCurrentValue(character.relationShipLevel.id);
                points = resourceModel.GetCurrentValue(character.relationShipPoints.id);
                maxPoints = gameConfig.GetRelationshipPointsForLevel(character, level);

                return true;
            }
            else
            {
                throw new Exception($"cannot find character for romantic interest: {userDataModel.RomanticInterest}");
            }
        }

        /// <summary>
        /// Stores the flag as checkpoint value 1 or 0 under the same name that
        /// GetSlotReadyToCollectSeen checks against 1.
        /// </summary>
        public void SetSlotReadyToCollectSeen(bool seen)
        {
            commandExecutor.Execute(new UpdateCheckpointCommand("AppointmentSlotReadyToCollectSeen", seen ? 1 : 0));
        }
        public bool GetSlotReadyToCollectSeen()
        {
            return checkpointsModel.IsReached("AppointmentSlotReadyToCollectSeen", 1);
        }

        /// <summary>
        /// Copies the first three generated characters into CharactersData, which must already hold
        /// at least three entries. It reuses the global gesture model when that model is valid and
        /// builds a new one otherwise. Build runs only after the model has been assigned.
        /// </summary>
        public void InitGestures(FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureCollection collection)
        {
            _romanceGestureViewModel.RomanceGesturesConfig = collection.RomanceGesturesConfig;
            var characters = GenerateCharecters();
            var gestureSlots = GenerateGestureSlots();
            _romanceGestureViewModel.CharactersData[0] = characters[0];
            _romanceGestureViewModel.CharactersData[1] = characters[1];
            _romanceGestureViewModel.CharactersData[2] = characters[2];
            var model = globalModel.romanceGestureModel;
            // A missing or invalid stored model is replaced by one with three slot states: one
            // empty and two locked. It is written back to the global model, so later calls find
            // and reuse it.
            if (model == null || !model.IsValid())
            {
                model = new RomanceGestureModel
                {
                    SlotStates = new List<RomanceGestureSlotData>()
                };
                model.SlotStates.Add(gestureSlots[0]);
                model.SlotStates.Add(gestureSlots[1]);
                model.SlotStates.Add(gestureSlots[2]);
                globalModel.romanceGestureModel = (model);
            }
            _romanceGestureViewModel.RomanceGestureModel = globalModel.romanceGestureModel;
            _romanceGestureViewModel.Build();
        }
        /// <summary>
        /// Chains three AddCharacter calls, so the tab data holds the three generated entries in
        /// order.
        /// </summary>
        public FenbeVex.RomanceSystem.RomanceInterestTabViewData GetRomanticInterestDummyData()
        {
            var characters = GenerateCharecters();
            var data = new RomanceInterestTabViewData();
            data.AddCharacter(characters[0]).AddCharacter(characters[1]).AddCharacter(characters[2]);
            return data;
        }
        /// <summary>
        /// Builds view data from one fixed character config, repeated to fill the three entries
        /// that callers read.
        /// </summary>
        private IList<RelationshipCharacterViewData> GenerateCharecters()
        {
            var energy = ScriptableObject.CreateInstance<GameResourceConfig>();
            energy.type = GameResourceType.Energy;
            var relationshipPoints = ScriptableObject.CreateInstance<GameResourceConfig>();
            relationshipPoints.type = GameResourceType.RelationshipPoints;
            var xp = ScriptableObject.CreateInstance<GameResourceConfig>();
            xp.type = GameResourceType.ExperiencePoints;


            var characterConfig = characters.GetCharacterConfig("CharacterData_DadBruce");
            var characterData = new RelationshipCharacterViewData
            {
                characterName = characterConfig.characterName,
                characterSprite = resourceManager.LoadSpriteFromAtlas(characterConfig.characterHappySpritePath),
                characterDescription = characterConfig.description,
            };
            // The same object appears three times, so a change made through one entry shows in all
            // three.
            return new List<RelationshipCharacterViewData> { characterData, characterData, characterData };
        }
        /// <summary>
        /// Builds three slot states in a fixed order: index 0 empty, indices 1 and 2 locked.
        /// </summary>
        private IList<FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureSlotData> GenerateGestureSlots()
        {
            var diamonds = gameResourceCollection.GetGameResource(GameResourceEnum.Diamonds);
            var fakeDiamondsTransaction1 = new GameResourceTransaction(diamonds, -100);

            // One condition list, holding a single -100 diamonds transaction, is shared by both
            // locked slots.
            var lockedUnlockConditions = new List<GameResourceTransactionRaw>
            {
                new GameResourceTransactionRaw(fakeDiamondsTransaction1),
            };
            var data = new List<FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureSlotData>
            {
                {
                    new FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureSlotData
                    {
                        Data = new FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureSloteEmptyStateData()
                    }
                },
                {
                    new FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureSlotData
                    {
                        Data = new FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureSlotLockedStateData(lockedUnlockConditions)
                    }
                },
                {
                    new FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureSlotData
                    {
                        Data = new FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureSlotLockedStateData(lockedUnlockConditions)
                    }
                },
            };
            return data;
        }
    }
}
