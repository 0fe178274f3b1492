/*
 * Fails outright once the OldRomanceRewardClaimed checkpoint exists. Otherwise it requires the
 * quest with questId to exist, to have a state, and for that state's type to be at least
 * questState.
 */
using ParadoxNotion.Design;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.CheckpointSystem;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceTutorialForOldUsersCondition : RomanceCondition
    {
        public int questId;
        public QuestStateEnum questState;

        [Inject]
        private IQuestsModel questsModel;

        [Inject]
        private ICheckpointModel checkpoints;

        protected override bool OnCheck()
        {
            // The checkpoint is tested first, so no quest lookup happens once it is recorded.
            if (this.checkpoints.HasCheckpoint("OldRomanceRewardClaimed"))
            {
                return false;
            }

            QuestVO questVO = this.questsModel.GetQuestVo(this.questId);
            if (questVO == null)
            {
                return false;
            }
            
            if (questVO.state == null)
            {
                return false;
            }
            
            // This is an ordered enum comparison: any state declared at or after questState
            // passes, so the enum's declaration order decides the result.
            if (questVO.state.type < this.questState)
            {
                return false;
            }

            return true;
        }
    }
}
