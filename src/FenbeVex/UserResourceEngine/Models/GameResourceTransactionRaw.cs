/*
 * Keeps only the resource id and the amount of a transaction, without the config reference, and
 * can clone itself.
 */
using FenbeVex.Core.Patterns.Clone;
using Newtonsoft.Json;

namespace FenbeVex.UserResourceEngine.Models
{
    /// <summary>
    /// stores the raw data of a game resource transaction
    /// </summary>
    public sealed class GameResourceTransactionRaw : ICloneable<GameResourceTransactionRaw>
    {
        public GameResourceTransactionRaw()
        {
            
        }
        
        public GameResourceTransactionRaw(GameResourceTransaction transaction)
        {
            // The transaction's resource must not be null, because its id is read here.
            this.ResourceId = transaction.resource.id;
            this.MinValue = transaction.minValue;
        }
        
        public int ResourceId { get; set; }
        
        public int MinValue { get; set; }
        
        public GameResourceTransactionRaw Clone()
        {
            // Both properties are ints, so the clone shares nothing with the source.
            GameResourceTransactionRaw clone = new GameResourceTransactionRaw();

            clone.ResourceId = ResourceId;
            clone.MinValue = MinValue;
            
            return clone;
        }
    }
}
