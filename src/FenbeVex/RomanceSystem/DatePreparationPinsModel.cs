/*
 * Holds a date-preparation pin as its config plus its saved progress, and advances it one step at
 * a time. On each TryProgress call the injected resource command executor first runs the progress
 * command. Only if that succeeds is Progress raised by one and OnProgress fired. Reaching the
 * config's Energy runs the optional finish command and fires OnFinish.
 */
using System;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Saved part of a pin: the number of steps done so far, counting up toward the config's
    /// Energy.
    /// </summary>
    [Serializable]
    public class DatePreparationPinData
    {
        public int Progress;
    }

    public class DatePreparationPinWrapper
    {
        public DatePreparationPinConfig Config;
        public DatePreparationPinData Data;
    }

    public class DatePreparationPinModel : Game.DynamicPins.FinitePin.ISimpleFinitePinModel
    {
        [Inject]
        private IResourceCommandExecutor commandExecutor = default;

        private readonly DatePreparationPinWrapper pinWrapper;
        private readonly Command pinProgressCommand;
        private readonly Command pinFinishCommand;
        
        public event Action OnProgress = delegate { };
        public event Action OnFinish = delegate { };

        public string Title { get { return this.pinWrapper.Config.Title; } }
        public int Total { get { return this.pinWrapper.Config.Energy; } }
        public int Progress { get { return this.pinWrapper.Data.Progress; } }
        public DatePreparationPinConfig Config { get { return this.pinWrapper.Config; } }

        public DatePreparationPinModel(
            DatePreparationPinWrapper pinWrapper,
            Command pinProgressCommand, Command pinFinishCommand = null)
        {
            this.pinWrapper = pinWrapper;
            this.pinProgressCommand = pinProgressCommand;
            this.pinFinishCommand = pinFinishCommand;
        }

        /// <summary>
        /// Returns false with no side effects when the pin is already full or the progress command
        /// fails. With Energy 0 the pin starts full, so it always returns false. With Energy 3 and
        /// Progress 2, a successful command makes Progress 3, fires OnProgress and then OnFinish,
        /// and returns true; the next call returns false at once.
        /// </summary>
        public bool TryProgress()
        {
            if (this.pinWrapper.Data.Progress == this.pinWrapper.Config.Energy)
            {
                return false;
            }

            if (!this.commandExecutor.Execute(this.pinProgressCommand))
            {
                return false;
            }

            this.pinWrapper.Data.Progress++;
            OnProgress.Dispatch();

            if (this.pinWrapper.Data.Progress == this.pinWrapper.Config.Energy)
            {
                if (pinFinishCommand != null)
                    this.commandExecutor.Execute(this.pinFinishCommand);
                OnFinish.Dispatch();
            }

            return true;
        }
    }
}
