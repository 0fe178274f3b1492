/*
 * Declares a quests model built from a quest collection config. It holds quest models and their
 * value objects, looked up by config or by id. New quests are added as a model and VO pair, and
 * the VOs can be reset.
 */
using FenbeVex.QuestEngine.Configs;
using System.Collections;
using System.Collections.Generic;

namespace FenbeVex.QuestEngine.Models
{
    public interface IAbstractQuestsModel
    {
        void InitQuestModels(IQuestCollectionConfig config);

        void ResetQuestVos();
		QuestModel GetQuest(QuestConfig questData);

		QuestVO GetQuestVo(int questId);

        void AddNewQuest(QuestModel quest, QuestVO vo);
        IEnumerable<QuestModel> Quests { get; }
	}
}
