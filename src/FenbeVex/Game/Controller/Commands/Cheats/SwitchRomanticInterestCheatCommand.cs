using FenbeVex.Configs;
using FenbeVex.RelationshipSystem;
using FenbeVex.UserSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.Game.Controller.Commands.Cheats
{
    /// <summary>
    /// Cheat that flips the user's romantic interest between Man and Woman and then records the
    /// cheat by class name.
    /// </summary>
    public class SwitchRomanticInterestCheatCommand : CheatCommand
    {
        [Inject]
        private UserDataModel userModel;

        [Inject]
        private ICharacterCollectionConfig characterCollection;

        public SwitchRomanticInterestCheatCommand() : base()
        {
        }

        public override CommandResult Execute()
        {
            // Only Man becomes Woman; any other current value becomes Man.
            var newRomanticInterest = userModel.RomanticInterest == RomanticInterest.Man ? RomanticInterest.Woman : RomanticInterest.Man;
            userModel.RomanticInterest = newRomanticInterest;
            base.Execute();
            return new CommandResult(true, true);
        }
    }
}
