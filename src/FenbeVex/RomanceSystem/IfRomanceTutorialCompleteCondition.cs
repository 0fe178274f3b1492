/*
 * Passes the tutorial model's isComplete flag through as the result.
 */
namespace FenbeVex.RomanceSystem
{
    public class IfRomanceTutorialCompleteCondition : RomanceCondition
    {
        protected override bool OnCheck()
        {
            return this.model.TutorialModel.isComplete;
        }
    }
}
