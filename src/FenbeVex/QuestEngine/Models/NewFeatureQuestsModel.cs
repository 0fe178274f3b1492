/*
 * Quest store with no fields of its own. Clone copies its quest records and missing-config
 * records, and the copy's models stay empty until InitQuestModels runs.
 */
using FenbeVex.Configs;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Utilities;
using Newtonsoft.Json;

namespace FenbeVex.QuestEngine.Models
{
    public class NewFeatureQuestsModel : AbstractQuestsModel, ICloneable<NewFeatureQuestsModel>
    {
        public NewFeatureQuestsModel Clone()
        {
            var clone = new NewFeatureQuestsModel();
            clone.questVos = CloneUtils.CloneList(questVos);
            clone.missingConfigs = CloneUtils.CloneList(missingConfigs);
            return clone;
        }
    }
}
