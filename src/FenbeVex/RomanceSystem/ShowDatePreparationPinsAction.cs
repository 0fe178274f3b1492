/*
 * A graph action that shows pre-date preparation pins with the time remaining before the date. It
 * sets out_result true and ends when the mediator finishes. If the named cancel trigger fires
 * first, it hides the pins, sets out_result false and ends.
 */
using FenbeVex.IoC;
using FenbeVex.Configs;
using FenbeVex.Game.StateMachines;
using FenbeVex.Core;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem/Pre-date")]
    public class ShowDatePreparationPinsAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        public BBParameter<string> cancelTriggerName;
        new public BBParameter<bool> out_result;

        [Inject]
        IContainer container;
        [Inject]
        IStateMachineTriggers triggers;
        [Inject]
        IRomanceModel romanceModel;
        [Inject]
        ITimeProvider timeProvider;
        [Inject]
        FenbeVex.Game.FeatureSynchronization.IFeatureActivationManager activationManager;

        protected override string info
        {
            get { return "Show date preparation pins"; }
        }

        protected override void OnExecute()
        {
            // The waves id comes from the blackboard variable "pins", not from a parameter of this
            // action.
            string wavesId = blackboard.GetValue<string>("pins");
            var mediator = container.Resolve<IDatePreparationPinsMediator>();

            mediator.OnFinish += () =>
            {
                out_result.value = true;
                EndAction(true);
            };

            var data = romanceModel.GetCharacterData(character.value.id);
            // The remaining time is the saved pre-date timestamp minus now. It is negative once
            // that moment has passed, and nothing here clamps it.
            var timeLeft = data.predateData.preDateTimestamp - this.timeProvider.Timestamp;
            mediator.Show(wavesId, timeLeft);

            triggers.SetOnTrigger(cancelTriggerName.value, () =>
            {
                out_result.value = false;
                mediator.Hide();
                EndAction(true);
            });
        }
    }
}
