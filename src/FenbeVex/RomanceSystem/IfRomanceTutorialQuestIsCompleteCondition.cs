/*
 * True only when the quest named by the tutorial config exists and is in the Collected state. A
 * missing quest gives false.
 */
using ParadoxNotion.Design;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceTutorialQuestIsCompleteCondition : RomanceCondition
    {
        [Inject]
        private IQuestsModel questsModel;

        private QuestModel questModel;

        protected override bool OnCheck()
        {
            QuestModel questModel = this.questsModel.GetQuest(this.model.TutorialModel.Config.questCondition);
            return questModel != null && questModel.State == QuestStateEnum.Collected;
        }
    }
}
