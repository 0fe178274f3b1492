/*
 * Serializable amount of one resource, identified by id, that starts at 0 and can be cloned.
 */
using System;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.UserResourceEngine.Models
{
    [Serializable]
    public class GameResourceVO : ICloneable<GameResourceVO>
    {
        public int id;
        public int amount;

        public GameResourceVO(int resourceId)
        {
            id = resourceId;
            amount = 0;
        }

        public GameResourceVO Clone()
        {
            // The constructor sets amount to 0, so amount is copied over afterwards.
            GameResourceVO clone = new GameResourceVO(id);
            clone.amount = this.amount;

            return clone;
        }
    }
}
