namespace FenbeVex.IoC.Commands
{
    /// <summary>
    /// A command can't run because of a character's state.
    /// </summary>
    public class CharacterError : CommandError
    {
        public enum ErrorType
        {
            CharacterNotPresentInQuest,
            CharacterDisabled,
            CharacterUsedInOtherQuest,
            RelationshipLevelTooLow
        }

        public readonly ErrorType type;

        public CharacterError(ErrorType type, string message) : base(message)
        {
            this.type = type;
        }
    }
}
