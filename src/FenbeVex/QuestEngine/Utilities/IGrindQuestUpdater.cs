/*
 * Declares grind-quest updating for a character. One call updates a GrindQuestsModel and returns a
 * bool, and another refreshes selectable quests for a quest id. The interface has no access
 * modifier, so it is internal to its assembly.
 */
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.QuestEngine.Utilities
{
    using FenbeVex.Configs;
    using FenbeVex.Enums;
    using FenbeVex.LocationSystem;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.UserResourceEngine.Configs;
    using FenbeVex.UserResourceEngine.Models;
    using FenbeVex.UserResourceEngine.Utils;
    using FenbeVex.Utilities;
    using FenbeVex.Utilities.RandomGenerators;

    interface IGrindQuestUpdater
    {
        bool OneFriendCoopQuest { get; set; }

        bool UpdateGrindQuest(GrindQuestsModel grindQuests, string characterId);

        void UpdateSelectableGrindQuests(GrindQuestsModel grindQuests, int questId, string characterId);
    }
}
