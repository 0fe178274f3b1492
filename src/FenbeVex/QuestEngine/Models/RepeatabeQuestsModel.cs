/*
 * A repeatable-quest collection whose only addition to AbstractQuestsModel is a Clone that copies
 * its quest VO and missing-config lists.
 */
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.QuestEngine.Models
{
  public class RepeatabeQuestsModel : AbstractQuestsModel, ICloneable<RepeatabeQuestsModel>
  {
    public RepeatabeQuestsModel Clone()
    {
      var result = new RepeatabeQuestsModel();
      result.questVos = questVos.CloneList();
      result.missingConfigs = missingConfigs.CloneList();
      return result;
    }
  }
}
