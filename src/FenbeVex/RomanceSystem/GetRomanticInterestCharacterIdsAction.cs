/*
 * Collects the id of each character in the model whose dateState is not None and saves them as a
 * new list, in the model dictionary's enumeration order.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.IoC;
    using NodeCanvas.Framework;
    using System.Collections.Generic;

    public class GetRomanticInterestCharacterIdsAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<List<string>> saveRomanticInterestCharacterIdsAs;

        protected override string info
        {
            get { return "Save romantic interest character ids as " + saveRomanticInterestCharacterIdsAs; }
        }

        protected override void OnExecute()
        {
            // A new list is built on each run, so the saved value never shares an instance with an
            // earlier result or holds stale ids.
            List<string> result = new List<string>();
            foreach (var character in model.RomanceCharacters)
            {
                var romanceData = character.Value;
                // Any state other than None counts as a romantic interest.
                var isRomanticInterest = romanceData.dateState != RomanceDateState.None;
                if (isRomanticInterest)
                {
                    var id = character.Key;
                    result.Add(id);
                }
            }
            saveRomanticInterestCharacterIdsAs.value = result;

            EndAction(true);
        }
    }
}
