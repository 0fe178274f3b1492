/*
 * Debug panel for adding an amount of one game resource, or subtracting it when the amount is
 * negative. Init builds a dropdown of the non-level resources ordered by type, and the apply
 * handler runs a single transaction for the selected resource and the typed amount. The dropdown
 * index is used directly as an index into validConfigs, so both lists must be filled together.
 */
using System.Collections.Generic;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Controllers.Debug;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuateVel.View
{
	public class FakeGameResourcesView : FenbeVex.IoC.MCVS.View
	{
		[SerializeField]
		private Button applyButton;

		[SerializeField]
		private Toggle closeToggleButton;

		[SerializeField]
		private Dropdown dropdownList;

		[SerializeField]
		private InputField inputField;

		private IList<GameResourceConfig> configs;
		private List<GameResourceConfig> validConfigs;

		public override void Init()
		{
			base.Init();
			var newOrder = new Dictionary<GameResourceType, int>()
			{
				{GameResourceType.Generic, 0},
				{GameResourceType.Energy, 1},
				{GameResourceType.FollowerPoints, 2},
				{GameResourceType.ExperiencePoints, 3},
				{GameResourceType.RelationshipPoints, 4},
				{GameResourceType.QuestTaskPoints, 5},
				{GameResourceType.Clue, 6}
			};

			this.applyButton.onClick.AddListener(() => ApplyButtonClickHandler());

			this.validConfigs = new List<GameResourceConfig>();
			this.configs = this.Resolve<IGameResourceCollection>().GetResources();
			// Types missing from newOrder get the key -1.
			this.configs.CustomOrderBy(x => newOrder.ContainsKey(x.type) ? newOrder[x.type] : -1);

			var options = new List<Dropdown.OptionData>();
			for (int i = 0; i < this.configs.Count; i++)
			{
				var config = this.configs[i];
				// Level resources are left out. Options and validConfigs gain entries in step, so
				// the same index points to the same resource in both.
				if (config.type == GameResourceType.RelationshipLevel
					|| config.type == GameResourceType.ExperienceLevel
					|| config.type == GameResourceType.FollowerLevel)
				{
					continue;
				}

				var option = new Dropdown.OptionData(config.name, config.dropItemSprite);
				options.Add(option);
				this.validConfigs.Add(config);
			}

			this.dropdownList.options = options;
		}

		private void ApplyButtonClickHandler()
		{
			int index = this.dropdownList.value;

			if (index < 0)
			{
				return;
			}

			var resource = validConfigs[index];
			if (this.inputField.text == string.Empty)
			{
				return;
			}

			// int.Parse throws on text that is not a whole number. A negative amount is passed on
			// to the transaction as it is.
			int amount = int.Parse(this.inputField.text);

			if (amount == 0)
			{
				return;
			}

			this.Resolve<ICommandExecutor>()
			.Execute(new RunTransactionCommand()
			{
				transactions = new[]
				{
					new GameResourceTransaction(resource, amount),
				}
			});
		}
	}
}
