/*
 * Describes one gesture: the relationship reward it grants and the conversation it plays. The NPC
 * character, required resources and reward resources are all derived from that conversation's
 * dialogs on each access.
 */
using FenbeVex.Configs;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.GestureSystem
{
    public class GestureConfig : LanveTor
    {
        public CharacterConfig NPCCharacter
        {
            // The NPC is the character of the first dialog whose speaker is not the player.
            get { return conversation.dialogs.Find(x => !x.character.isPlayer).character; }
        }

        public GameResourceTransaction[] RequiredResources
        {
            get
            {
                // Only the first dialog with a non-empty required list counts, and requirements in
                // later dialogs are ignored; RewardResources below follows the same rule.
                var dialog = conversation.dialogs.Find(x => x.gameResourcesRequired != null && x.gameResourcesRequired.Count > 0);
                return dialog.gameResourcesRequired.ToArray();
            }
        }
        public GameResourceTransaction[] RewardResources
        {
            get { 
                var dialog = conversation.dialogs.Find(x => x.gameResourceRewards != null && x.gameResourceRewards.Count > 0);
                return dialog.gameResourceRewards.ToArray();
            }
        }

         

 

        public int relationshipRewards;
        public Conversation conversation;
    }
}
