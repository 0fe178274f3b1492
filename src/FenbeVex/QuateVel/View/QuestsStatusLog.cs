/*
 * Rebuilds a text log of quests under a vertical layout each time UpdateStatus runs. It first
 * removes the old lines. It then writes sections for active quests, story quests, grind quests,
 * repeatable quests and new-feature quests, separated by empty lines. For collected grind quests
 * it also builds a MakeQuestAvailableCommand and prints each error the command reports in red.
 * GetQuestString formats one quest, and CreateText makes one rich-text line.
 */
namespace FenbeVex.QuateVel.View
{
    using FenbeVex.Controllers.Commands.Quests;
    using FenbeVex.IoC;
    using FenbeVex.IoC.Commands;
    using FenbeVex.IoC.MCVS;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using FenbeVex.Utilities.TimeUtils;
    using UnityEngine;
    using UnityEngine.UI;
    using QuestConfig = FenbeVex.QuestEngine.Configs.QuestConfig;

    public class QuestsStatusLog : View
    {

        [SerializeField] VerticalLayoutGroup layout;
        [SerializeField] Scrollbar scrollBar;

        public void UpdateStatus()
        {
            // Clearing first stops repeated calls from stacking duplicate lines.
            layout.transform.RemoveChildren();

            var questsManager = this.Resolve<IQuestsModel>();
            var storyQuests = questsManager.StoryQuestModel.Quests;
            var grindQuests = questsManager.grindQuestModel.Quests;
            var newFeatureQuests = questsManager.newFeatureQuestModel.Quests;
            var repeatableQuests = questsManager.repeatableQuestsModel.Quests;


            CreateText("ActiveQuestLabel", "Active Quests:", layout.transform, 55, 35);
            // Active quests are picked from AllQuests by IsActive rather than from one of the
            // lists fetched above.
            var allQuests = questsManager.AllQuests;
            foreach (var quest in allQuests)
            {
                if (quest.IsActive)
                {
                    CreateText("ActiveQuest", GetQuestString(quest), layout.transform, 55, 35);
                }
            }

            CreateText("Delimiter", string.Empty, layout.transform, 55, 35);

            CreateText("StoryQuestLabel", "StoryQuests:", layout.transform, 55, 35);
            foreach (var quest in storyQuests)
            {
                CreateText("StoryQuest", GetQuestString(quest), layout.transform, 55, 35);
            }

            CreateText("Delimiter", string.Empty, layout.transform, 55, 35);

            CreateText("GrindQuestLabel", "GrindQuests (max amount: " + questsManager.activeGrindQuestsMaxAmount + "): ", layout.transform, 55, 35);
            foreach (var quest in grindQuests)
            {
                CreateText("GrindQuest", GetQuestString(quest), layout.transform, 55, 35);

                if (quest.State == FenbeVex.QuestEngine.Configs.QuestStateEnum.Collected)
                {
                    QuestConfig qC = quest.config;

                    // The command is built and injected but Execute is not called here; its
                    // ExecutionErrors are listed indented in red under the quest line.
                    var command = new MakeQuestAvailableCommand(qC, questsManager.grindQuestModel, false, false);
                    command.Inject();
                    foreach (CommandError error in command.ExecutionErrors)
                    {
                        // bestfit is true so long error messages shrink to fit the line.
                        CreateText("GrindQuest", $"    <color=#ff0000ff>{error.message}</color>", layout.transform, 55, 35, true);
                    }
                }
            }

            CreateText("Delimiter", string.Empty, layout.transform, 55, 35);

            CreateText("RepeatableQuestLabel", "RepeatableQuests:", layout.transform, 55, 35);
            foreach (var quest in repeatableQuests)
            {
                CreateText("RepeatableQuest", GetQuestString(quest), layout.transform, 55, 35);
            }

            CreateText("Delimiter", string.Empty, layout.transform, 55, 35);

            CreateText("NewFeatureQuestLabel", "NewFeatureQuests:", layout.transform, 55, 35);
            foreach (var quest in newFeatureQuests)
            {
                CreateText("RepeatableQuest", GetQuestString(quest), layout.transform, 55, 35);
            }
        }

        private string GetQuestString(QuestModel quest)
        {
            string s = string.Empty;
            QuestConfig qC = quest.config;

            // The stored timestamp is turned into a date by TimeUtilities.FromTimestamp and
            // printed at the end of the line.
            var timeStamp = TimeUtilities.FromTimestamp(quest.vo.state.timeStamp);

            // Tutorial quests get a [T] marker; others get four spaces so names line up.
            string type = quest.config.isTutorial ? "[T]" : "    ";

            int questId = quest.config.id;
            string questState = quest.IsActive ? "<color=#008000ff>"+quest.State+ "</color>" : quest.State.ToString();
            // Example: an active tutorial quest named Intro with id 5 yields a green [T], then
            // "Intro(5): " with the state in green, then the timestamp in smaller text.
            s = $"<color=#008000ff>{type}</color> <size=35>{qC.name}({questId}): {questState} - </size><size=30>{timeStamp}</size>";

            return s;
        }

        Text CreateText(string name, string content, Transform parent, int minHeight = 55, int fontsize = 35, bool bestfit = false)
        {
            var go = new GameObject(name);
            var layout = go.AddComponent<LayoutElement>();
            layout.minHeight = minHeight;
            var text = go.AddComponent<Text>();
            text.text = content;
            // Arial is the built-in font, so no asset has to be loaded from the project.
            text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            text.fontSize = fontsize;
            // Rich text must be on for the color and size tags from GetQuestString to render.
            text.supportRichText = true;
            text.color = Color.black;
            text.resizeTextForBestFit = bestfit;
            go.transform.SetParent(parent, false);
            return text;
        }
    }
}
