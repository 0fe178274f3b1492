/*
 * Upgrades a JSON save state from version 4 to 5 by adding SECONDS to every stored time value.
 * These are the user's start and empty-energy times, quest timestamps, romantic appointment start
 * times and the tappable quest period stamps. Migrate passes through a null state or one at
 * another version. TimeStampsMigration runs five independent fix methods on the parsed model
 * before the version is bumped and the state reserialized. The injected quest collection config
 * decides which quests are shifted.
 */
using System.Collections.Generic;
using Hollywood.Models;
using FenbeVex.Core.Migration;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.ResourcesEngine;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.FenbeVex.Core.Migration.MigrationTasks
{
	public class MigrationTask04 : IMigrationTask, Injectable
	{
		public int OldVersion { get { return 4; } }
		
		[Inject]
		private IResourceManager resManager;

		[Inject]
		private IQuestCollectionConfig questCollectionConfig;

		/// <summary>
		/// Added to each timestamp. Example: a stored value of 1000 becomes 29800.
		/// </summary>
		public const int SECONDS = 28800;

		public string Migrate(string oldState)
		{
			var globalModel = JsonConvert.DeserializeObject<GlobalModel>(oldState);

			if (globalModel == null || globalModel.stateVersion != OldVersion)
			{
				return oldState;
			}

			TimeStampsMigration(ref globalModel);

			globalModel.stateVersion = OldVersion + 1;
			return JsonConvert.SerializeObject(globalModel);
		}

		private void TimeStampsMigration(ref GlobalModel state)
		{
			FixTimeStartedAt(ref state);
			FixLastEnergyEmptyAt(ref state);
			FixQuestVOTimers(ref state);
			FixRomanceAppointmentTimers(ref state);
			FixTappableQuestTimers(ref state);
		}
		
		private void FixTimeStartedAt(ref GlobalModel state)
		{
			state.user.lastTimeStartedAt += SECONDS;
		}
		
		private void FixLastEnergyEmptyAt(ref GlobalModel state)
		{
			state.user.lastEmptyEnergyAt += SECONDS;
		}

		private void FixQuestVOTimers(ref GlobalModel state)
		{
			var questVos = state.questsModel.AllQuestVos;
			
			foreach (var questVo in questVos)
			{
				var questConfig = questCollectionConfig.GetQuestById(questVo.id);
				
				// Quests with no config in the collection keep their old timestamp.
				if (questConfig == null)
				{
					continue;
				}

				questVo.state.timeStamp += SECONDS;
			}
		}

		private void FixRomanceAppointmentTimers(ref GlobalModel state)
		{
			// Pooled and active appointments are shifted in separate loops. The active ones are
			// reached through the dictionary values.
			List<global::FenbeVex.RelationshipSystem.RomanticAppointmentVO> appointments = state.romanticAppointmentsModel.appointmentsPool;
			
			foreach (var appointment in appointments)
			{
				appointment.state.statedAt += SECONDS;
			}

			Dictionary<int, global::FenbeVex.RelationshipSystem.RomanticAppointmentVO> activeAppointments = state.romanticAppointmentsModel.activeAppointments;

			foreach (var activeAppointment in activeAppointments)
			{
				activeAppointment.Value.state.statedAt += SECONDS;
			}
		}
		
		private void FixTappableQuestTimers(ref GlobalModel state)
		{
			var tappableQuestsModel = state.questsModel.tappableQuestsModel;
			
			// Both period markers and each tappable quest timestamp get the same offset, so
			// intervals between them are unchanged.
			tappableQuestsModel.firstQuestCompletedInThePeriodTimeStamp += SECONDS;
			tappableQuestsModel.firstTappableClickInThePeriodTimestamp += SECONDS;
			
			foreach (var tappableQuestsVo in tappableQuestsModel.questVos)
			{
				tappableQuestsVo.state.timeStamp += SECONDS;
			}
		}
	}
}
