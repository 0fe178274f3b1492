/*
 * Debug panel that sets a quest's state. Init fills the state dropdown from the helper. The apply
 * handler looks up the typed quest id and hands the quest, the quests model and the command
 * executor to the helper, which changes the state.
 */
using FenbeVex.IoC;
using FenbeVex.Controller;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using UnityEngine;
using UnityEngine.UI;


namespace FenbeVex.QuateVel.View
{
	using UI = UnityEngine.UI;
	public class FakeQuestsView : FenbeVex.IoC.MCVS.View
	{
		[SerializeField]
		private InputField questIdInput;

		[SerializeField]
		private UI.Dropdown stateDropdown;

		[SerializeField]
		private Button applyButton;

		private FakeQuestsViewHelper helper;

		public override void Init()
		{
			base.Init();
			this.helper = this.Resolve<FakeQuestsViewHelper>();
			this.applyButton.onClick.AddListener(() => ApplyButtonClickHandler());
			this.stateDropdown.options = helper.GetStateOptions();
		}

		private void ApplyButtonClickHandler()
		{
			// The cast relies on the dropdown holding the DataOption entries set in Init.
			var stateOption = (DataOption<QuestStateEnum>)stateDropdown.options[stateDropdown.value];
			QuestStateEnum state = stateOption.data;
			int id = -1;

			// Text that does not parse sets id back to -1, so that case shows the message
			// below, as does a typed -1.
			if (!int.TryParse(questIdInput.text, out id)) id = -1;

			if (id != -1)
			{
				// The services are resolved on each click rather than injected.
				QuestConfig questConfig = this.Resolve<Hollywood.Configs.Config>().QuestCollection.GetQuestById(id);
				IQuestsModel questsModel = this.Resolve<IQuestsModel>();
				ICommandExecutor commandExecutor = this.Resolve<ICommandExecutor>();

				helper.SetQuestState(questsModel, commandExecutor, questConfig, state);
			}
			else
			{
				UnityEngine.Debug.Log("Please enter a valid quest id!");
			}
		}
	}
}
