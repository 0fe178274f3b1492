/*
 * Fills debug dropdowns with options that carry the enum value, season, episode or quest config
 * they show, labelled "(id) - name" from the injected quest collection config. It also drives a
 * quest to a chosen state by running fake quest commands one after another through the executor
 * the caller passes in. SetQuestState first makes the quest available in the quests model that
 * owns it, which it picks by the config list that holds the quest. It then reads the quest model
 * back and applies accept, then fail, or activate followed by finish or collect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests.Fake;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities.RandomGenerators;
using UnityEngine.UI;

namespace FenbeVex.QuateVel.View
{
	/// <summary>
	/// Builds the debug quest dropdowns and forces a quest into a chosen state through the fake quest commands.
	/// </summary>
	public class FakeQuestsViewHelper : Injectable
	{
		[Inject]
		private IQuestCollectionConfig quests;

		public List<Dropdown.OptionData> GetStateOptions()
		{
			// One option per QuestStateEnum value, in the enum's declared order and including
			// None, each labelled with the value's name.
			return Enum.GetValues(typeof(QuestStateEnum)).Cast<QuestStateEnum>()
				.Select(s => (Dropdown.OptionData)new DataOption<QuestStateEnum>(s.ToString(), s)).ToList();
		}

		public List<Dropdown.OptionData> GetSeasonOptions()
		{
			return quests.AllSeasons.Select(s => (Dropdown.OptionData)new DataOption<SeasonConfig>($"({s.id}) - {s.seasonName}", s)).ToList();
		}

		public List<Dropdown.OptionData> GetEpisodeOptions(SeasonConfig season)
		{
			return season.episodes.Select(e => (Dropdown.OptionData)new DataOption<EpisodeConfig>($"({e.id}) - {e.episodeName}", e)).ToList();
		}

		public List<Dropdown.OptionData> GetOnlyQuestOptions(EpisodeConfig episode)
		{
			return QuestOptions(quests.GetQuestsForEpisode(episode));
		}

		public List<Dropdown.OptionData> GetRomanceQuestOptions()
		{
			return QuestOptions(quests.NewFeatureQuests);
		}

		public List<Dropdown.OptionData> GetGrindQuestOptions()
		{
			return QuestOptions(quests.GrindQuests);
		}

		private static List<Dropdown.OptionData> QuestOptions(IEnumerable<QuestConfig> list)
		{
			return list.Select(q => (Dropdown.OptionData)new DataOption<QuestConfig>($"({q.id}) - {q.title}", q)).ToList();
		}

		/// <summary>
		/// Makes the quest available, then steps it up to the given state; returns its model.
		/// </summary>
		public QuestModel SetQuestState(IQuestsModel questsModel, ICommandExecutor commandExecutor, QuestConfig questConfig,
			QuestStateEnum state, bool debugSkipQuestUpdating = false, float completionPercent = 1f)
		{
			// With no config, or with None asked for, no command runs and null is returned.
			if (questConfig == null || state == QuestStateEnum.None)
			{
				return null;
			}
			commandExecutor.Execute(new FakeMakeQuestAvailableCommand(questConfig, QuestsModelOf(questsModel, questConfig)));
			QuestModel quest = questsModel.GetQuest(questConfig);
			// If no quest model exists after the availability command, or Available was the
			// target, the remaining commands are skipped.
			if (quest == null || state == QuestStateEnum.Available)
			{
				return quest;
			}
			commandExecutor.Execute(new FakeAcceptQuestCommand(quest, this.Resolve<IRandomGenerator>(), questsModel));
			if (state == QuestStateEnum.Failed)
			{
				commandExecutor.Execute(new FakeFailQuestCommand(quest));
				return quest;
			}
			// This compares the enum's underlying values, so every state at or above Active gets
			// activated before the finish or collect step below.
			if (state >= QuestStateEnum.Active)
			{
				commandExecutor.Execute(new FakeActivateQuestCommand(quest));
			}
			if (state == QuestStateEnum.Finished)
			{
				commandExecutor.Execute(new FakeFinishQuestCommand(quest));
			}
			else if (state == QuestStateEnum.Collected)
			{
				commandExecutor.Execute(new FakeCollectQuestCommand(quest, debugSkipQuestUpdating, completionPercent));
			}
			return quest;
		}

		/// <summary>
		/// The quest goes to the model of the first list that contains it, checked in this order; a
		/// quest in none of the lists goes to the story model.
		/// </summary>
		private IAbstractQuestsModel QuestsModelOf(IQuestsModel questsModel, QuestConfig quest)
		{
			if (quests.GrindQuests.Contains(quest)) return questsModel.grindQuestModel;
			if (quests.NewFeatureQuests.Contains(quest)) return questsModel.newFeatureQuestModel;
			if (quests.RepeatableQuests.Contains(quest)) return questsModel.repeatableQuestsModel;
			if (quests.TappableQuests.Contains(quest)) return questsModel.tappableQuestsModel;
			return questsModel.StoryQuestModel;
		}
	}
}
