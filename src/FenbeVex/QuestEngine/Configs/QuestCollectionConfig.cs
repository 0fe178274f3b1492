/*
 * Builds the quest dependency graph for the seasons, episodes and quests, and answers lookups over
 * it and over the clues the quests carry. The constructor drops disabled quests, indexes episodes,
 * seasons and ids, and builds a graph rooted at the first quest of the first episode. It then
 * numbers quests in an order where every parent comes first, and checks that this order never
 * steps back to an earlier episode. Each step reads maps filled by the steps before it, so the
 * constructor's call order matters. Clue maps live in CluesBrothers, which is built lazily from
 * the seasons on first use of CluesCollection.
 */
using FenbeVex.DataStructures.Graph;
using FenbeVex.Game.Clues;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.QuestEngine.Configs
{
    /// <summary>
    /// Immutable after construction apart from lazily built clue data; enumerating it yields the
    /// quest arrays, while the graph and order maps serve dependency and sequencing queries.
    /// </summary>
    public class QuestCollectionConfig : IEnumerable<QuestConfig>, IQuestCollectionConfig
    {
        /// <summary>
        /// Filled by GenerateMapping from the enabled quests; a second enabled quest with an id
        /// already present throws instead of replacing the first.
        /// </summary>
        private Dictionary<int, QuestConfig> idToQuest = new Dictionary<int, QuestConfig>();
        /// <summary>
        /// One node per quest seen while building the graph, including episode quests and quests
        /// only referenced as conditions; QuestCanBeStarted indexes it directly, so every node in
        /// the graph must have an entry.
        /// </summary>
        private Dictionary<QuestConfig, Node<QuestConfig>> questToNode;
        /// <summary>
        /// Enabled quests of all five categories, concatenated grind, story, new feature,
        /// repeatable, tappable.
        /// </summary>
        private QuestConfig[] allQuests;

        [JsonIgnore] private CluesBrothers cluesCollection;
        
        [JsonIgnore]
        [SerializeField]
        private SeasonConfig[] Seasons = new SeasonConfig[0];
        /// <summary>
        /// Seeded by GenerateMapping from the episode lists, then extended during traversal for
        /// quests outside any episode, which inherit the episode of the last visited quest that had
        /// one.
        /// </summary>
        private Dictionary<QuestConfig, EpisodeConfig> questToEpisode = new Dictionary<QuestConfig, EpisodeConfig>();
        private Dictionary<EpisodeConfig, SeasonConfig> episodeToSeason = new Dictionary<EpisodeConfig, SeasonConfig>();
        /// <summary>
        /// Filled only during traversal, so each list holds an episode's quests, plus inherited
        /// extra quests, in traversal order.
        /// </summary>
        private Dictionary<EpisodeConfig, List<QuestConfig>> episodeToAllQuests = new Dictionary<EpisodeConfig, List<QuestConfig>>();

        /// <summary>
        /// Leaves the quest arrays, tree and order map null, so enumeration and order lookups need
        /// the full constructor.
        /// </summary>
        public QuestCollectionConfig() { }
        
        public QuestCollectionConfig(QuestConfig[] grindQuests,
                                     QuestConfig[] storyQuests,
                                     QuestConfig[] newFeatureQuests,
                                     QuestConfig[] repeatableQuests,
                                     QuestConfig[] tappableQuests,
                                     SeasonConfig[] seasons,
                                     ILogger logger)
        {

            // Each category keeps only quests whose Disabled flag is false; the episode lists
            // inside the seasons are not filtered.
            GrindQuests = grindQuests
                          .FindAll(x => !x.Disabled)
                          .ToArray();
            StoryQuests = storyQuests
                          .FindAll(x => !x.Disabled)
                          .ToArray();
            NewFeatureQuests = newFeatureQuests
                               .FindAll(x => !x.Disabled)
                               .ToArray();
            RepeatableQuests = repeatableQuests
                               .FindAll(x => !x.Disabled)
                               .ToArray();
            TappableQuests = tappableQuests
                               .FindAll(x => !x.Disabled)
                               .ToArray();
            Seasons = seasons;

            allQuests =
                GrindQuests
                .Concat(StoryQuests)
                .Concat(NewFeatureQuests)
                .Concat(RepeatableQuests)
                .Concat(TappableQuests)
                .ToArray();

            // Must run before GenerateQuestTree because allQuests and idToQuest checks come first,
            // and before traversal, which reads questToEpisode through GetQuestEpisode.
            GenerateMapping(seasons);

            QuestTree = GenerateQuestTree(seasons);

            // Needs questToNode from GenerateQuestTree, since QuestCanBeStarted looks parents up
            // there.
            questTraversalOrder = GenerateQuestTraversalOrder(QuestTree);

            ValidateOrder(questTraversalOrder, seasons);
        }

        public virtual QuestConfig[] GrindQuests { get; private set; }
        public QuestConfig[] StoryQuests { get; private set; }
        public virtual QuestConfig[] NewFeatureQuests { get; private set; }
        public virtual QuestConfig[] TappableQuests { get; private set; }
        public virtual QuestConfig[] RepeatableQuests { get; private set; }

        [JsonIgnore]
        public Node<QuestConfig> QuestTree { get; private set; }

        [JsonIgnore]
        public Dictionary<QuestConfig, int> questTraversalOrder { get; private set; }

        /// <summary>
        /// Built on first access from Seasons and reused afterwards, so clue data reflects the
        /// seasons present at that first call.
        /// </summary>
        public CluesBrothers CluesCollection
        {
            get
            {

                if (cluesCollection == null)
                {
                    cluesCollection = new CluesBrothers();
                    cluesCollection.Init(Seasons);
                }
                return cluesCollection;
            }
        }
        public IList<SeasonConfig> AllSeasons { get { return Seasons; } }

        /// <summary>
        /// Walks the graph from the root, numbering a quest only once all its parents are numbered.
        /// A node whose parent is still pending is dropped; it is queued again when that later
        /// parent is processed, because each visited node queues every unvisited child. Example: C
        /// with parents A and B is queued after A, skipped, queued again after B, then numbered.
        /// Duplicate queue entries are skipped by the HashSet add. Quests not reachable from the
        /// root get no number.
        /// </summary>
        private Dictionary<QuestConfig, int> GenerateQuestTraversalOrder(Node<QuestConfig> tree)
        {
            Dictionary<QuestConfig, int> order = new Dictionary<QuestConfig, int>();
            var visted     = new HashSet<QuestConfig>();
            var questQueue = new List<Node<QuestConfig>>() { tree };
            var questCount = 0;

            // Starts null but the root is an episode quest mapped by GenerateMapping, so it is set
            // on the first visit before being used as a key.
            EpisodeConfig currEpisode = null;

            while (questQueue.Count > 0)
            {
                var currQuest = questQueue.Shift();

                if (!QuestCanBeStarted(currQuest.Value, visted))
                {
                    continue;
                }
                
                if(visted.Add(currQuest.Value))
                {
                    // Extra quests have no episode of their own, so they keep currEpisode from the
                    // most recently visited episode quest.
                    if(GetQuestEpisode(currQuest.Value) != null)
                    {
                        currEpisode = GetQuestEpisode(currQuest.Value);
                    }

                    List<QuestConfig> episodeQuests;

                    if (!episodeToAllQuests.TryGetValue(currEpisode, out episodeQuests))
                    {
                        episodeQuests = new List<QuestConfig>();

                        episodeToAllQuests[currEpisode] = episodeQuests;
                    }
                    
                    episodeQuests.Add(currQuest.Value);

                    if(!questToEpisode.ContainsKey(currQuest.Value))
                    {
                        questToEpisode[currQuest.Value] = currEpisode;
                    }

                    // Numbers run 0, 1, 2 with no gaps, which ValidateOrder relies on to fill its
                    // array by index.
                    order[currQuest.Value] = questCount;

                    questCount++;

                    foreach(var questNode in currQuest.neighbors)
                    {
                        if (!visted.Contains(questNode.Value))
                        {
                            questQueue.Add(questNode);
                        }
                    }
                }
            }

            return order;
        }

        /// <summary>
        /// Gives each episode quest the key seasonIndex * 1000 + episodeIndex, for example season
        /// 1, episode 2 gives 1002, then walks quests in traversal order and throws if a key drops
        /// below the largest seen so far. Quests that belong to no episode are ignored.
        /// </summary>
        private void ValidateOrder(Dictionary<QuestConfig, int> questOrder, SeasonConfig[] seasons)
        {
            Dictionary<QuestConfig, int> posInArray = new Dictionary<QuestConfig, int>();
            QuestConfig[] questArr = new QuestConfig[questOrder.Count];

            for(int i = 0; i < seasons.Length; i++)
            {
                SeasonConfig season = seasons[i];

                for(int j = 0; j < season.episodes.Length; j++)
                {
                    EpisodeConfig episode = season.episodes[j];

                    foreach (var quest in episode.quests)
                    {
                        posInArray[quest] = i * 1000 + j;
                    }
                }
            }

            foreach(var pair in questOrder)
            {
                questArr[pair.Value] = pair.Key;
            }

            int max = 0;

            foreach(var quest in questArr)
            {
                int howFar;

                if(posInArray.TryGetValue(quest, out howFar))
                {
                    if(howFar >= max)
                    {
                        max = howFar;
                    }
                    else
                    {
                        throw new Exception("Traversal order is wroing. Check position of " + quest.name);
                    }
                }
            }
        }

        /// <summary>
        /// True when every parent is in the visited set; a root with no parents can always start.
        /// </summary>
        private bool QuestCanBeStarted(QuestConfig quest, HashSet<QuestConfig> completedQuests)
        {
            var questNode = questToNode[quest];

            foreach (var p in questNode.parents)
            {
                if (!completedQuests.Contains(p.Value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Records each episode's season and each listed quest's episode, then indexes enabled
        /// quests by id, skipping null entries.
        /// </summary>
        private void GenerateMapping(SeasonConfig[] seasons)
        {
            List<EpisodeConfig> allEpisodes = new List<EpisodeConfig>();

            foreach (var season in seasons)
            {
                allEpisodes.AddRange(season.episodes);
                foreach (var ep in season.episodes)
                {
                    episodeToSeason[ep] = season;

                    foreach (var q in ep.quests)
                    {
                        questToEpisode[q] = ep;
                    }
                }
            }


            foreach (var q in allQuests)
            {
                if (q != null)
                {
                    if (idToQuest.ContainsKey(q.id) == false)
                    {
                        idToQuest.Add(q.id, q);
                    }
                    else
                    {
                        var other = idToQuest[q.id];
                        if (other != null)
                        {
                            throw new Exception($"Two quest with same id: 1. {other.name}: {other.id} --  2. {q.name}: {q.id}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chains every episode quest, in season, episode and list order, into one line where each
        /// is the child of the one before, crossing episode and season boundaries. A quest listed
        /// twice anywhere throws; the message only differs for two episodes versus one. Then every
        /// enabled quest gets an edge from each quest named in its Available-state conditions,
        /// creating nodes for required quests not yet seen. Null conditions throw. Returns the node
        /// of the first quest of the first episode.
        /// </summary>
        private Node<QuestConfig> GenerateQuestTree(SeasonConfig[] seasons)
        {
            var startQuest = seasons.First().episodes.First().quests.First();

            // Local map shadowing the field, used only to detect repeated quests here.
            Dictionary<QuestConfig, EpisodeConfig> questToEpisode = new Dictionary<QuestConfig, EpisodeConfig>();
            Dictionary<QuestConfig, int> questToIndex             = new Dictionary<QuestConfig, int>();
            questToNode = new Dictionary<QuestConfig, Node<QuestConfig>>();

            Node<QuestConfig> previous = null;

            foreach (var season in seasons)
            {
                foreach (var episode in season.episodes)
                {
                    for (int i = 0; i < episode.quests.Length; i++)
                    {
                        var quest = episode.quests[i];

                        var node = new Node<QuestConfig>(quest);

                        if (questToEpisode.ContainsKey(quest))
                        {
                            EpisodeConfig e = questToEpisode[quest];

                            if (e != episode)
                            {
                                var errorMsg = "Story quest {0} belongs to several episodes {1} and {2}";
                                throw new Exception(string.Format(errorMsg, quest.name, e, episode));
                            }

                            var index = questToIndex[quest];

                            var indexErrorMsg = "Story quest {0} is encountered several times in episode {1} at index {2} and {3}";
                            throw new Exception(string.Format(indexErrorMsg, quest.name, e, index, i));
                        }

                        questToNode.Add(quest, node);
                        questToEpisode[quest] = episode;
                        questToIndex[quest]   = i;

                        if (previous != null && previous.Value == quest)
                        {
                            throw new Exception("Parent and child are the same");
                        }

                        //previous == null if it is the first episode
                        if (previous != null) //add dependency to previous quest
                        {
                            previous.AddNeighbour(node);
                            node.AddParent(previous);
                        }

                        previous = node;
                    }
                }
            }

            //Get Extra Quests
            foreach (var quest in allQuests)
            {
                Node<QuestConfig> node;
                if (questToNode.TryGetValue(quest, out node) == false)
                {
                    node = new Node<QuestConfig>(quest);
                    questToNode.Add(quest, node);
                }

                // Only conditions for the Available state define dependencies; other states are
                // skipped.
                foreach(var condition in quest.conditions)
                {
                    if(condition.state != QuestStateEnum.Available)
                    {
                        continue;
                    }

                    foreach (var questCond in condition.questConditions)
                    {
                        Node<QuestConfig> otherNode = null;
                        if (questCond != null && questCond.questConfig != null)
                        {
                            if (!questToNode.TryGetValue(questCond.questConfig, out otherNode))
                            {
                                otherNode = new Node<QuestConfig>(questCond.questConfig);
                                questToNode.Add(questCond.questConfig, otherNode);
                            }

                            otherNode.AddNeighbour(node);
                            node.AddParent(otherNode);
                        }
                        else
                        {
                            if (questCond == null)
                            {
                                throw new Exception("questCond is null in quest conditions " + quest.name);
                            }

                            if (questCond.questConfig == null)
                            {
                                throw new Exception("questCond.questConfig is null in quest conditions " + quest.name);
                            }
                        }
                    }
                }
            }

            return questToNode[startQuest];
        }

        /// <summary>
        /// Returns the quest itself if it is a story quest, else the first story quest among its
        /// Available-state prerequisites, else recurses into the first prerequisite. A non-story
        /// quest with no prerequisites throws.
        /// </summary>
        private QuestConfig GetStoryQuestConfig(QuestConfig quest)
        {
            if (quest.type == QuestTypeEnum.Story)
            {
                return quest;
            }

            var conditions = quest.conditions;
            List<QuestConfig> previousQuests = new List<QuestConfig>();
            foreach (var condition in conditions)
            {
                if (condition.state == QuestStateEnum.Available)
                {
                    foreach (var q in condition.questConditions)
                    {
                        previousQuests.Add(q.questConfig);
                    }
                }
            }

            var previousStoryQuest = previousQuests.Find(x => x.type == QuestTypeEnum.Story);
            if (previousStoryQuest != null)
            {
                return previousStoryQuest;
            }

            if (previousQuests.Count == 0)
            {
                throw new Exception("Can not find proper StoryQuest for the clue in quest " + quest.id);
            }

            return GetStoryQuestConfig(previousQuests[0]);
        }

        #region Collection Get Methods
        /// <summary>
        /// Uses the indexer, so an episode that got no quest during traversal throws
        /// KeyNotFoundException.
        /// </summary>
        public IList<QuestConfig> GetQuestsForEpisode(EpisodeConfig episode)
        {
            return episodeToAllQuests[episode];
        }

        /// <summary>
        /// Returns null for a quest that has no node.
        /// </summary>
        public Node<QuestConfig> GetQuestNode(QuestConfig quest)
        {
            Node<QuestConfig> node;
            questToNode.TryGetValue(quest, out node);
            return node;
        }

        /// <summary>
        /// Returns null when unknown; includes episodes inherited during traversal, unlike
        /// GetEpisodeByQuest.
        /// </summary>
        public EpisodeConfig GetQuestEpisode(QuestConfig quest)
        {
            EpisodeConfig episode;
            questToEpisode.TryGetValue(quest, out episode);
            return episode;
        }

        /// <summary>
        /// Linear scan of the seasons' episode lists, so only quests listed in an episode are
        /// found; others give null.
        /// </summary>
        public EpisodeConfig GetEpisodeByQuest(QuestConfig quest)
        {
            foreach(var season in Seasons)
            {
                foreach(var episode in season.episodes)
                {
                    for (int i = 0; i < episode.quests.Length; i++)
                    {
                        if (episode.quests[i] == quest)
                        {
                            return episode;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Throws when the episode is not in any season passed to the constructor.
        /// </summary>
        public SeasonConfig GetEpisodeSeason(EpisodeConfig episode)
        {
            SeasonConfig season;
            if (episodeToSeason.TryGetValue(episode, out season))
            {
                return season;
            }
            throw new Exception("Season for EpisodeConfig with id " + episode.id + " not found");
        }

        public QuestConfig GetQuestById(int id)
        {
            QuestConfig quest;
            idToQuest.TryGetValue(id, out quest);
            return quest;
        }

        /// <summary>
        /// Throws for quests the traversal never reached.
        /// </summary>
        public int GetQuestOrder(QuestConfig quest)
        {
            int order;
            if (questTraversalOrder.TryGetValue(quest, out order))
            {
                return order;
            }
            throw new Exception("Quest order not found " + quest.id);
        }

        /// <summary>
        /// Null, rather than an exception, when the clue has no order.
        /// </summary>
        public int? GetClueOrder(ClueConfig clue)
        {
            int order;
            if(CluesCollection.ClueToOrder.TryGetValue(clue, out order))
            {
                return order;
            }
            return null;
        }

        /// <summary>
        /// Only clues in a quest's clues list are mapped to a season; a clue from GetClueConfig
        /// alone is not.
        /// </summary>
        public SeasonConfig GetSeasonByClue(GameResourceConfig clue)
        {
            SeasonConfig season;
            if (CluesCollection.cluesToSeason.TryGetValue(clue, out season))
            {
                return season;
            }
            throw new Exception("Season for clue not found " + clue.description);
        }

        public EpisodeConfig GetEpisodeByClue(GameResourceConfig clue)
        {
            EpisodeConfig episode;
            CluesCollection.cluesToEpisode.TryGetValue(clue, out episode);
            return episode;
        }

        /// <summary>
        /// Builds the list on the first call by scanning cluesToSeason and caches it; later calls
        /// return the same list instance, and a season without clues caches an empty list.
        /// </summary>
        public List<GameResourceConfig> GetCluesBySeason(SeasonConfig season)
        {
            List<GameResourceConfig> clues;
            CluesCollection.cluesBySeason.TryGetValue(season, out clues);

            if (clues == null)
            {
                clues = new List<GameResourceConfig>();

                foreach (var c in CluesCollection.cluesToSeason)
                {
                    if(c.Value == season)
                    {
                        clues.Add(c.Key);
                    }
                }

                CluesCollection.cluesBySeason.Add(season, clues);
            }
            return clues;
        }

        /// <summary>
        /// Null when the clue is not in any quest's clues list.
        /// </summary>
        public QuestConfig GetQuestByClue(GameResourceConfig clue)
        {
            QuestConfig quest;
            if (CluesCollection.clueToQuests.TryGetValue(clue, out quest))
            {
                return quest;
            }
            return null;
        }
        #endregion Collection Get Methods

        #region Enumerators

        public IEnumerator<QuestConfig> GetEnumerator()
        {
            return GetAllQuestsIterator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetAllQuestsIterator();
        }

        /// <summary>
        /// Yields grind, story, new feature and repeatable quests in that order; tappable quests
        /// are not in this sequence, while AllQuests includes them.
        /// </summary>
        private IEnumerator<QuestConfig> GetAllQuestsIterator()
        {
            QuestConfig[][] questArrays = new QuestConfig[][]{
            GrindQuests,
            StoryQuests,
            NewFeatureQuests,
            RepeatableQuests
        };

            for (int i = 0; i < questArrays.Length; i++)
            {
                QuestConfig[] quests = questArrays[i];
                for (int j = 0; j < quests.Length; j++)
                {
                    QuestConfig quest = quests[j];
                    yield return quest;
                }
            }
        }

        #endregion Enumerators

        #region Properties

        /// <summary>
        /// Drops quests without a traversal number, then sorts by number; numbers are small
        /// non-negative ints, so subtracting them is a valid comparison.
        /// </summary>
        [JsonIgnore]
        public List<QuestConfig> AllQuestsOrdered
        {
            get
            {
                List<QuestConfig> orderedList =
                    AllQuests
                    .FindAll(x => questTraversalOrder.ContainsKey(x));

                orderedList.Sort((x, y) => GetQuestOrder(x) - GetQuestOrder(y));

                return orderedList;
            }
        }

        /// <summary>
        /// Returns a new list each call, so callers may change it without touching allQuests.
        /// </summary>
        [JsonIgnore]
        public List<QuestConfig> AllQuests
        {
            get
            {
                return new List<QuestConfig>(allQuests);
            }
        }

        #endregion Properties

    }

    /// <summary>
    /// Holds clue lookups built in one pass over the episode quests; the public maps can also be
    /// changed by callers, as GetCluesBySeason does with cluesBySeason.
    /// </summary>
    public class CluesBrothers
    {
        #region Clues

        [JsonIgnore]
        public Dictionary<GameResourceConfig, SeasonConfig> cluesToSeason = new Dictionary<GameResourceConfig, SeasonConfig>();

        [JsonIgnore]
        public Dictionary<GameResourceConfig, EpisodeConfig> cluesToEpisode = new Dictionary<GameResourceConfig, EpisodeConfig>();

        [JsonIgnore]
        public IDictionary<ClueConfig, int> ClueToOrder = new Dictionary<ClueConfig, int>();

        [JsonIgnore]
        public Dictionary<GameResourceConfig, QuestConfig> clueToQuests = new Dictionary<GameResourceConfig, QuestConfig>();

        [JsonIgnore]
        public Dictionary<SeasonConfig, List<GameResourceConfig>> cluesBySeason = new Dictionary<SeasonConfig, List<GameResourceConfig>>();
        #endregion Clues

        public void Init(SeasonConfig[] seasons)
        {
            AddCluesNew(seasons);
        }


        /// <summary>
        /// For each episode quest, the clue from GetClueConfig is mapped to its episode and
        /// ordered. Each clue in the quest's clues list is also mapped to season, episode and
        /// quest. A null clue, or a clue already mapped to a season, throws. Orders follow first
        /// appearance.
        /// </summary>
        private void AddCluesNew(SeasonConfig[] seasons)
        {
            foreach (var season in seasons)
            {
                foreach (var episode in season.episodes)
                {
                    foreach (var q in episode.quests)
                    {
                        var firstClue = q.GetClueConfig();

                        if (firstClue != null)
                        {
                            cluesToEpisode[firstClue] = episode;

                            AddClueToOrder(q, firstClue);
                        }

                        foreach (var c in q.clues)
                        {
                            if (c == null)
                            {
                                throw new Exception("Clue is null: " + q.name);
                            }

                            AddClueToOrder(q, c);

                            if (!cluesToSeason.ContainsKey(c))
                            {
                                cluesToSeason.Add(c, season);
                            }
                            else
                            {
                                throw new Exception("Clue already added: " + c.name + " Quest:" + q.name);
                            }

                            cluesToEpisode[c] = episode;

                            if (!clueToQuests.ContainsKey(c))
                            {
                                clueToQuests.Add(c, q);
                            }
                            else
                            {
                                throw new Exception("Clue already added: " + c.name + " Quest:" + q.name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the current count as the order, giving 0, 1, 2 in first-seen order; a clue seen
        /// again keeps its first number. A clue that is not a ClueConfig fails the cast, and the
        /// error is rethrown with the quest name, clue type and clue name.
        /// </summary>
        private void AddClueToOrder(QuestConfig quest, GameResourceConfig clue)
        {
            try
            {


                ClueConfig c = (ClueConfig)clue;
                if (ClueToOrder.ContainsKey(c) == false)
                {
                    ClueToOrder.Add(c, this.ClueToOrder.Count);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error: " + quest.name + " : " + clue.GetType().Name + " : " + clue.name + " : " + e.Message);
            }
        }
    }

    /// <summary>
    /// Groups the quest and resource requirements for one quest state; GenerateQuestTree reads only
    /// the quest requirements of Available-state conditions.
    /// </summary>
    [Serializable]
    public class QuestCondition
    {
        public QuestStateEnum state;
        public List<QuestConditionQuest> questConditions = new List<QuestConditionQuest>();
        public List<QuestConditionGameResource> resourceConditions = new List<QuestConditionGameResource>();
    }

    [Serializable]
    public class QuestConditionGameResource
    {
        public int amount;
        public string buttonName;
        public GameResourceConfig resource;

        /// <summary>
        /// Wraps this condition's resource and amount in a one-element list.
        /// </summary>
        internal List<GameResource> ToGameResource()
        {
            var resources = new List<GameResource>();
            resources.Add(new GameResource() { resource = resource, amount = amount });
            return resources;
        }
    }

    [Serializable]
    public class QuestConditionQuest
    {
        /// <summary>
        /// Not read when building the graph; any listed quest counts as a parent regardless of this
        /// state.
        /// </summary>
        public QuestStateEnum state;
        public QuestConfig questConfig;
    }
}
