/*
 * Saved state for the pins, keyed by pin name, with Clone copies for both types. The extension
 * methods read an entry, giving null when there is none, and write an entry, creating the
 * dictionary on the first write.
 */
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.UserResourceEngine.Configs;
using System.Collections.Generic;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class CashQuestModelPinState : ICloneable<CashQuestModelPinState>
    {
        /// <summary>
        /// Compared with ITimeProvider.Timestamp, in the same units as CooldownInSeconds.
        /// </summary>
        public int CooldownTill;
        public int Progress;
        public int TextIndex;

        public CashQuestModelPinState Clone()
        {
            CashQuestModelPinState clone = new CashQuestModelPinState();
            clone.CooldownTill = CooldownTill;
            clone.Progress = Progress;
            clone.TextIndex = TextIndex;
            return clone;
        }
    }

    public class CashQuestModel : ICloneable<CashQuestModel>
    {
        public Dictionary<string, CashQuestModelPinState> Pins;

        public CashQuestModel Clone()
        {
            CashQuestModel clone = new CashQuestModel();
            clone.Pins = CloneUtils.CloneDictionary(Pins);
            return clone;
        }
    }

    public static class CashQuestModelExtension
    {
        public static CashQuestModelPinState GetPinState(this CashQuestModel model, string key)
        {
            // A missing dictionary reads as null, the same as a missing key.
            if (model.Pins == null)
            {
                return null;
            }

            model.Pins.TryGetValue(key, out CashQuestModelPinState state);
            return state;
        }

        public static void SetPinState(this CashQuestModel model, string key, CashQuestModelPinState newState)
        {
            if (model.Pins == null)
            {
                // Created lazily, so a model with no saved pins can still be written.
                model.Pins = new Dictionary<string, CashQuestModelPinState>();
            }

            // Replaces any existing entry for the pin.
            model.Pins[key] = newState;
        }
    }
}
