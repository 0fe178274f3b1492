using System;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.UserResourceEngine.Models
{
    /// <summary>
    /// this transaction unlocks the given location id, then optionally picks the character
    /// by default picks the first in permittedCharacterIds and first expression
    /// </summary>
    [Serializable]
    public sealed class GameLocationTransaction : BaseGameTransaction
    {
        /// <summary>
        /// Location that this transaction unlocks.
        /// </summary>
        public LocationConfig LocationConfig;

        /// <summary>
        /// Parameterless constructor kept for serialization.
        /// </summary>
        public GameLocationTransaction()
        {
        }
        
        public GameLocationTransaction(LocationConfig locationConfig)
        {
            this.LocationConfig = locationConfig;
        }
    }
}
