/*
 * Lets the user pick any configured quest and a target state and reports whether the command for
 * that change could run, without running it. Init fills the quest dropdown from all configured
 * quests sorted by id and keeps only the Available entry among the helper's state options.
 * OnCheckButton builds a MakeQuestAvailableCommand for the chosen quest and story quest model,
 * injects it, and writes either "No errors" or each execution error message on its own line into
 * the message text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FenbeVex.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuateVel.View
{
    public class CheckQuestStatusView : IoC.MCVS.View
    {
        [SerializeField] Dropdown quests;
        [SerializeField] Dropdown questStates;
        [SerializeField] Button checkButton;

        [SerializeField] Text message;

        [Inject] ILogger logger;

        public override void Init()
        {
            base.Init();
            var helper = this.Resolve<FakeQuestsViewHelper>();

            quests.options = GetQuestOptions();

            // Filtering leaves only Available, so through this dropdown the check always takes the
            // Available branch of the switch below.
            questStates.options = helper.GetStateOptions().FindAll((x) =>
            {
                var questData = x as DataOption<QuestStateEnum>;
                return questData.data == QuestStateEnum.Available;
            });

            checkButton.onClick.AddListener(OnCheckButton);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            checkButton.onClick.RemoveAllListeners();
        }

        private void OnCheckButton()
        {
            Dropdown.OptionData option = quests.options[quests.value];
            QuestConfig quest = (option as DataOption<QuestConfig>).data;
            Command command = null;
            
            Dropdown.OptionData stateOption = questStates.options[questStates.value];
            QuestStateEnum state = (stateOption as DataOption<QuestStateEnum>).data;

            IQuestsModel questModel = this.Resolve<IQuestsModel>();

            // Only Available builds a command; each other listed state logs a warning and returns
            // before the command is read.
            switch (state)
            {
                case QuestStateEnum.Available:
                    command = new MakeQuestAvailableCommand(quest, questModel.StoryQuestModel, false, false);
                    // The command is injected before CanExecute is read, so whatever it resolves
                    // is in place for the check.
                    command.Inject();
                    break;

                case QuestStateEnum.Accepted:
                case QuestStateEnum.Active:
                case QuestStateEnum.Finished:
                case QuestStateEnum.Failed:
                case QuestStateEnum.Collected:
                    logger.LogWarning(GetType().Name, "State not supported");
                    return;
            }

            // Only CanExecute and ExecutionErrors are read; Execute is never called, so the
            // quest's state is left unchanged.
            if (command.CanExecute)
            {
                message.text = "No errors";
            }
            else
            {
                StringBuilder sb = new StringBuilder();

                foreach (var error in command.ExecutionErrors)
                {
                    sb.AppendLine(error.message);
                }

                message.text = sb.ToString();
            }
        }

        public List<Dropdown.OptionData> GetQuestOptions()
        {
            var config = this.Resolve<Hollywood.Configs.Config>();

            var questCollection = config.QuestCollection.AllQuests;
            // Sorts ascending by id, so quests with ids 12, 3 and 7 are listed as 3, 7, 12, each
            // labelled like "(3) - name".
            questCollection.Sort((x, y) => x.id.CompareTo(y.id));

            List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();

            foreach (var quest in questCollection)
            {
                list.Add(new DataOption<QuestConfig>($"({quest.id}) - {quest.name}", quest));
            }

            return list;
        }
    }
}
