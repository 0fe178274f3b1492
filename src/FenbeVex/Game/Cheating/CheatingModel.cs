/*
 * Records the names of applied cheats; Clone copies them into a new list, so changing the clone's
 * list leaves the original unchanged.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.Game.Cheating
{
    public class CheatingModel : ICloneable<CheatingModel>
    {
        public List<string> cheatsApplied = new List<string>();

        public CheatingModel Clone()
        {
            var cheatingModel = new CheatingModel();
            cheatingModel.cheatsApplied = new List<string>(cheatsApplied);
            return cheatingModel;
        }
    }
}
