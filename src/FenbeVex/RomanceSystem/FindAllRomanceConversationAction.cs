/*
 * Node task that picks the romance conversations that best match a tag set and stores them on the
 * blackboard, throwing when none match. It builds the tag set from the node or the blackboard,
 * plus the current date's tags. When the character's milestone state is Gate, it tries a milestone
 * gate search first, and otherwise or on no gate match it falls back to a plain tag search.
 * GetConversations does the matching for both searches and keeps only the conversations that share
 * the most tags with the set.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Linq;

namespace FenbeVex.RomanceSystem
{
    public class FindAllRomanceConversationAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<List<Conversation>> saveConversationsAs;
        [BlackboardOnly]
        public BBParameter<List<string>> blackboardTags;
        [BlackboardOnly]
        public BBParameter<RomanceDateConfig> date;
        /// <summary>
        /// Only ever set to true here, when a gate conversation exists for the current milestone.
        /// Otherwise its blackboard value is left as it was.
        /// </summary>
        [BlackboardOnly]
        public BBParameter<bool> milestoneConversationFound;
        /// <summary>
        /// Tags set on the node. When null or empty, the blackboard tags are used instead.
        /// </summary>
        public BBParameter<List<string>> tags;

        [Inject]
        private LocationModel locationModel;

        protected override string info
        {
            get { return "Find conversations and save as " + saveConversationsAs; }
        }

        protected override void OnExecute()
        {
            List<string> tgs = null;
            if(tags.value == null || tags.value.Count == 0)
            {
                tgs = blackboardTags.value;
            }
            else
            {
                tgs = tags.value;
            }
            
            var candidateConversations = new List<Conversation>();
            // Untagged conversations are left out here, since a null tags list would break the
            // matching loop in GetConversations.
            foreach (var conversation in model.Conversations)
            {
                if (conversation.tags != null && conversation.tags.Count > 0)
                {
                    candidateConversations.Add(conversation);
                }
            }

            // Date tags are added to a copy of tgs, so the node or blackboard list is left as it
            // is. At home, a married partner adds only the first date tag plus "_PartnerAtHome";
            // an unmarried player adds none.
            if (date.value != null)
            {
                if (locationModel.IsAtHome())
                {
                    var married = model.IsMarriedToCharacter(character.value.id);
                    if (married)
                    {
                        var match = date.value.tags.First() + "_PartnerAtHome";
                        tgs = new List<string>(tgs);
                        tgs.Add(match);
                    }
                }
                else
                {
                    tgs = new List<string>(tgs);
                    tgs.AddRange(date.value.tags);
                }
            }

            // Cleared first so the later Count checks see only results from this run.
            saveConversationsAs.value = new List<Conversation>();
            if (character != null && character.value != null)
            {
                var charData = model.GetCharacterData(character.value.id);
                if (charData.milestoneState == RomanceMilestoneState.Gate)
                {
                    var milestoneName = new List<string>();
                    milestoneName.Add("Milestone_" + charData.milestoneLevel);

                    // Probe search with the milestone tag alone, where only the count is used. For
                    // milestone level 2 the tag is Milestone_2.
                    var c = GetConversations(candidateConversations, milestoneName);
                    if (c.Count > 0)
                    {
                        milestoneConversationFound.value = true;

                        milestoneName.Add("Gate");
                        milestoneName.AddRange(tgs);
                        // The real gate search scores on the milestone tag, Gate and the working
                        // tags together. A gate conversation that also fits the date therefore
                        // outranks one that does not.
                        saveConversationsAs.value = GetConversations(candidateConversations, milestoneName);
                    }
                }
            }

            if (saveConversationsAs.value.Count == 0)
            {
                // Fallback when there is no character, the character is not at a gate, or no
                // conversation carries the milestone tag.
                saveConversationsAs.value = GetConversations(candidateConversations, tgs);
            }

            if (saveConversationsAs.value.Count == 0)
            {
                var names = string.Empty;
                foreach (var tag in tgs)
                {
                    names += tag + ", ";
                }

                // The message lists each tag followed by a comma and a space, so tags Park and
                // Night produce "Park, Night, ".
                throw new System.Exception("Could not find conversation with these tags: " + names);
            }
            EndAction(true);
        }

        /// <summary>
        /// Scores each conversation by how many of its own tags appear in the search list, then
        /// returns every conversation tied at the top score. With search tags Date and Park, a
        /// conversation tagged Date, Park, Night scores 2 and one tagged Date scores 1, so only the
        /// first is returned. The same conversation listed twice in the input makes Dictionary.Add
        /// throw.
        /// </summary>
        private List<Conversation> GetConversations(IList<Conversation> taggingConversations,
            IList<string> tags)
        {
            var output = new List<Conversation>();
            var dic = new Dictionary<Conversation, int>();

            foreach (var conversation in taggingConversations)
            {
                var numberOfTags = 0;
                foreach (var tag in conversation.tags)
                {
                    foreach (var tag2 in tags)
                    {
                        if (tag == tag2)
                        {
                            numberOfTags++;
                            // Stops at the first hit, so a search tag listed twice still counts
                            // each conversation tag only once.
                            break;
                        }
                    }
                }

                if (numberOfTags > 0)
                {
                    dic.Add(conversation, numberOfTags);
                }
            }

            // When no conversation shares any tag, returns the empty list instead of calling First
            // on an empty sequence.
            if (dic.Count == 0)
            {
                return output;
            }

            var order = from x in dic orderby x.Value descending select x;
            var highest = order.First().Value;
            foreach (var x in order)
            {
                if (x.Value != highest)
                {
                    // Entries are sorted by score, so the first lower score ends the tied group.
                    break;
                }

                output.Add(x.Key);
            }

            return output;
        }



        /// <summary>
        /// Keeps conversations whose every tag is in the search list and writes them straight to
        /// the blackboard.
        /// </summary>
        private void FindConversations1(IList<Conversation> taggingConversations,
            IList<string> tags)
        {
            saveConversationsAs.value = taggingConversations.Where(x => x.tags.All(tags.Contains)).ToList();
        }

        /// <summary>
        /// Keeps conversations that share at least one tag with the search list, without ranking,
        /// and writes them straight to the blackboard.
        /// </summary>
        private void FindConversations2(IList<Conversation> taggingConversations,
            IList<string> tags)
        {
            saveConversationsAs.value = taggingConversations.Where(x => x.tags.Intersect(tags).Any()).ToList();
        }
    }
}
