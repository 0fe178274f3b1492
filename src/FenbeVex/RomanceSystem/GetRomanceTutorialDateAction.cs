/*
 * Graph action that copies the tutorial config's date into the saveDateAs blackboard parameter and
 * then ends at once, completing within a single execution.
 */
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class GetRomanceTutorialDateAction : RomanceAction
    {
        public BBParameter<RomanceDateConfig> saveDateAs;
        
        protected override string info => "Get romance tutorial date and save as " + saveDateAs;

        protected override void OnExecute()
        {
            saveDateAs.value = model.TutorialModel.Config.date;
            
            EndAction();
        }
    }
}
