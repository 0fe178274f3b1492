/*
 * A one-step pin for a romance date. TryProgress runs a FinishRomancePinCommand for the character
 * through the resource command executor. Only on success does it raise OnProgress and then
 * OnFinish. Total is fixed at 1. Progress reads the wrapper's data, which this class never
 * changes.
 */
using System;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using FenbeVex.Game.DynamicPins.FinitePin;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomanceDatePinModel : ISimpleFinitePinModel
    {
        [Inject]
        private IResourceCommandExecutor commandExecutor;
        
        public event Action OnProgress;
        public event Action OnFinish;
        
        public string Title => pinWrapper.Config.Title;

        public int Total => 1;

        public int Progress => pinWrapper.Data.Progress;

        public RomancePinConfig Config => pinWrapper.Config;

        private readonly RomancePinWrapper pinWrapper;
        private readonly FinishRomancePinCommand pinFinishCommand;

        public RomanceDatePinModel(RomancePinWrapper pinWrapper, string characterId)
        {
            this.pinWrapper = pinWrapper;
            // Built once with an energy cost of 1, and reused on every TryProgress call.
            pinFinishCommand = new FinishRomancePinCommand(characterId, 1, pinWrapper.Config);
        }
        
        public bool TryProgress()
        {
            var result = commandExecutor.Execute(pinFinishCommand);

            // A failed command raises no events, so the pin stays on screen and can be tried
            // again.
            if (!result)
            {
                return false;
            }
            
            // Progress is raised before finish. The flow controller's finish handler then removes
            // the view and reports the index to the wave.
            OnProgress.Dispatch();
            OnFinish.Dispatch();
            return true;
        }
    }
}
