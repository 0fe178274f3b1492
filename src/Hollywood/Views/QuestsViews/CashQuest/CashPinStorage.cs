/*
 * Holds one pin's tap progress, cooldown end time and action-text index. It loads them from the
 * quest model's cashQuestModel under the pin's Name, and saves them back after each tap and each
 * cooldown. IncreaseProgress spends a tap through CashPinClickCommand. Cooldown resets progress,
 * sets the end time and moves to the next action text, wrapping to the start. Name, PinConfig and
 * ActionTexts must be set and Inject called before Init.
 */
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using System.Collections.Generic;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class CashPinStorage : IPinStorage, Injectable
    {
        [Inject]
        private IQuestsModel questsModel;
        [Inject]
        private IResourceCommandExecutor commandExecutor;
        [Inject]
        private IRandom random;
        [Inject]
        private ITimeProvider timeProvider;

        /// <summary>
        /// These stay 0 when no saved state exists for the pin.
        /// </summary>
        private int progress;
        private int cooldownTill;
        private int textIndex;

        public string Name { get; set; }
        public CashQuestPinConfig PinConfig { get; set; }
        /// <summary>
        /// Requires PinConfig to be set.
        /// </summary>
        public int MaxClicks => this.PinConfig.MaxTaps;
        public int Progress => this.progress;
        public int CooldownTill => this.cooldownTill;
        public IList<string> ActionTexts { get; set; }
        public string ActionText => GetActionText();

        public void Init()
        {
            CashQuestModel questsModel = this.questsModel.cashQuestModel;
            CashQuestModelPinState pinState = questsModel.GetPinState(this.Name);
            // With no saved entry the pin starts fresh: no progress, no cooldown, first text.
            if (pinState == null)
            {
                return;
            }

            this.progress = pinState.Progress;
            this.cooldownTill = pinState.CooldownTill;
            this.textIndex = pinState.TextIndex;
            // Resets a saved index that no longer fits a shorter texts list.
            this.CorrectTextIndex();
        }

        public bool IncreaseProgress()
        {
            // A full pin refuses the tap without running any command.
            if (this.progress == this.MaxClicks)
            {
                return false;
            }

            int amount = 1;
            // Only the last tap gives a random amount. Example: with MaxTaps 5, taps at progress 0
            // to 3 give 1 each, and the tap at progress 4 gives an amount drawn between
            // MinRewardAmount and MaxRewardAmount.
            if (this.progress == this.MaxClicks - 1)
            {
                amount = random.NextInt(this.PinConfig.MinRewardAmount, this.PinConfig.MaxRewardAmount);
            }
            bool success = this.commandExecutor.Execute(new CashPinClickCommand(this.Name, this.PinConfig.Reward, amount));
            // A failed command leaves progress unchanged and saves nothing.
            if (!success)
            {
                return false;
            }

            this.progress++;
            this.questsModel.cashQuestModel.SetPinState(this.Name, new CashQuestModelPinState()
            {
                CooldownTill = this.cooldownTill,
                Progress = this.progress,
                TextIndex = this.textIndex
            });

            return true;
        }

        public bool Cooldown()
        {
            this.progress = 0;
            // Example: timestamp 1000 and CooldownInSeconds 3600 give CooldownTill 4600.
            this.cooldownTill = this.timeProvider.Timestamp + this.PinConfig.CooldownInSeconds;
            // Example: with 3 texts, index 2 becomes 3 and is then wrapped to 0.
            this.textIndex += 1;
            CorrectTextIndex();
            this.questsModel.cashQuestModel.SetPinState(this.Name, new CashQuestModelPinState()
            {
                CooldownTill = this.cooldownTill,
                Progress = this.progress,
                TextIndex = this.textIndex
            });

            return true;
        }

        private void CorrectTextIndex()
        {
            if (this.ActionTexts == null)
            {
                return;
            }

            if (this.textIndex >= this.ActionTexts.Count)
            {
                this.textIndex = 0;
            }
        }

        private string GetActionText()
        {
            // With no texts the view receives a null text key.
            if (this.ActionTexts == null || this.ActionTexts.Count == 0)
            {
                return null;
            }

            return this.ActionTexts[this.textIndex];
        }
    }
}
