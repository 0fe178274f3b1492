/*
 * A graph action that shows the date config's pin waves for the blackboard character. It ends with
 * out_result true when the mediator reports finish. If the named cancel trigger fires first, it
 * destroys the mediator and ends with out_result false.
 */
using FenbeVex.IoC;
using FenbeVex.Game.DynamicPins;
using FenbeVex.Game.DynamicPins.FinitePin;
using UnityEngine;
using FenbeVex.Configs;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Game.StateMachines;
using FenbeVex.Core;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem/Date")]
    public class ShowRomancePinsAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<RomanceDateConfig> date;
        public BBParameter<string> cancelTriggerName;

        new public BBParameter<bool> out_result;

        [Inject]
        IContainer container;
        [Inject]
        IStateMachineTriggers triggers;
        [Inject]
        FenbeVex.Game.FeatureSynchronization.IFeatureActivationManager activationManager;

        protected override string info
        {
            get { return "Show romance pins " + character; }
        }

        protected override void OnExecute()
        {
            var mediator = container.Resolve<IDatePinsMediator>();

            // Normal completion sets out_result true; the cancel path sets it false.
            mediator.OnFinish += () =>
            {
                out_result.value = true;
                EndAction(true);
            };

            // The finish handler is attached before Show, so a finish raised during Show still
            // ends the action.
            mediator.Show(date.value.waves, character.value);

            triggers.SetOnTrigger(cancelTriggerName.value, () =>
            {
                out_result.value = false;
                // Cancelling destroys the mediator.
                mediator.Destroy();
                EndAction(true);
            });
        }
    }
}
