/*
 * Finds how many temptation points apply by using the number of current romantic interests as an
 * index into the configured temptationPoints table, then saves the result.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.IoC;
    using NodeCanvas.Framework;
    using System.Collections.Generic;

    public class GetRomanceTemptationPointsAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<List<string>> romanticInterestCharacterIds;

        [BlackboardOnly]
        public BBParameter<int> saveTemptationPointsAs;

        protected override string info
        {
            get { return string.Format("Save temptation points as {0} from number of {1}", saveTemptationPointsAs, romanticInterestCharacterIds); }
        }

        protected override void OnExecute()
        {
            int[] temptationPoints = model.Config.temptationPoints;
            // Zero is the result when the table is null or when the count runs past the table's
            // end.
            saveTemptationPointsAs.value = 0;

            if (temptationPoints != null)
            {
                int romanticInterestCount = romanticInterestCharacterIds.value.Count;
                // Example: with 2 interests and a table of length 4, the value is
                // temptationPoints[2]; with 4 or more interests it stays 0.
                if (romanticInterestCount < temptationPoints.Length)
                {
                    saveTemptationPointsAs.value = temptationPoints[romanticInterestCount];
                }
            }

            EndAction(true);
        }
    }
}
