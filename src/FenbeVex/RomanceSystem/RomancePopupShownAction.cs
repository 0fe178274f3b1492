/*
 * Decides whether the romance popup shows a reminder tooltip. When the model's relationship
 * reminder counter has reached the configured threshold, the relationship tab becomes the chosen
 * option and gets its localized tooltip. Otherwise the counter is advanced by one through a
 * command and no tooltip is set. Either way the task ends with success.
 */
using NodeCanvas.Framework;
using Hollywood.Views.RomanceViews;
using System.Collections.Generic;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.Localization;
using UnityEngine;
using Hollywood.Views.Relationship;

namespace FenbeVex.RomanceSystem
{
    public class RomancePopupShownAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<IRomancePopup> romancePopup;

        [Inject]
        private ILocalizationManager localizationManager;

        [Inject]
        private ICommandExecutor commandExecutor;
        
        protected override void OnExecute()
        {
            var dialogOptions = new List<RomanceTabId>();

            if (model.RelationshipTabReminderCounter >= model.Config.reminderThreshold)
            {
                dialogOptions.Add(RomanceTabId.Relationship);
            }
            else
            {
                // For example, threshold 3 and counter 1 sends 2; once the counter reaches 3, the
                // branch above is taken instead.
                var counter = model.RelationshipTabReminderCounter + 1;
                var cmd = new RelationshipTabReminderCommand(counter);
                cmd.Inject();
                commandExecutor.Execute(cmd);
            }

            if (dialogOptions.Count > 0)
            {
                // Integer Random.Range excludes its upper bound, so the index stays inside the
                // list; a list of one entry always yields index 0.
                var index = UnityEngine.Random.Range(0, dialogOptions.Count);
                var dialogOption = dialogOptions[index];

                // Set tooltip
                switch (dialogOption)
                {
                    case RomanceTabId.Relationship:
                        romancePopup.value.SetTooltip(dialogOption, localizationManager["relationship.reminder.tooltip"]);
                        break;
                    case RomanceTabId.RomanceLeaderbaord:
                        romancePopup.value.SetTooltip(dialogOption, localizationManager["leaderboard.reminder.tooltip"]);
                        break;
                }
            }

            EndAction(true);
        }
    }
}
