/*
 * Clicks dialog buttons, skipping the buttons of repeatable quests already clicked during the
 * current story episode. The constructor resolves the story quests model and subscribes to its
 * episode change event, which empties the remembered list. Check adds a quest to that list only
 * after clicking its button, and only when the quest is repeatable.
 */
using System.Collections;
using System.Collections.Generic;
using Hollywood.Views.QuestsViews;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    public class BotDialogButtonCheck : BotCheck
    {
        /// <summary>
        /// Repeatable quests whose buttons were clicked since the last episode change; other quest
        /// types are never added, so their buttons can be clicked again on later runs.
        /// </summary>
        private List<QuestModel> lastDialogButtonsClicked;

        public BotDialogButtonCheck()
        {
            lastDialogButtonsClicked = new List<QuestModel>();
            var storyQuests = this.Resolve<IStoryQuestsModel>();
            storyQuests.OnEpisodeChanged += OnEpisodeChanged;
        }

        private void OnEpisodeChanged()
        {
            lastDialogButtonsClicked.Clear();
        }

        /// <summary>
        /// Clicks only the first active button that passes the filter and then stops; if none
        /// passes, result stays null.
        /// </summary>
        public override IEnumerator Check()
        {
            result = null;
            var dialogButtonViews = Object.FindObjectsOfType<DialogButtonView>();
            for (var i = 0; i < dialogButtonViews.Length; i++)
            {
                var dialogButtonView = dialogButtonViews[i];
                if (dialogButtonView.isActiveAndEnabled)
                {
                    var quest = dialogButtonView.Quest;
                    // A null quest is never added to the list, so such a button stays clickable.
                    // The log line below then reads quest.config only when quest is set.
                    if (!lastDialogButtonsClicked.Contains(quest))
                    {
                        resultPosition = dialogButtonView.transform.position;
                        dialogButtonView.OnClick();
                        if (dialogButtonView.Quest != null && dialogButtonView.Quest.config.type == QuestTypeEnum.Repeatable)
                        {
                            lastDialogButtonsClicked.Add(quest);
                        }

                        Log("dialogButtonView: " + (quest != null ? quest.config.name : "null"));
                        result = dialogButtonView;
                        yield break;
                    }
                }
            }
        }
    }
}
