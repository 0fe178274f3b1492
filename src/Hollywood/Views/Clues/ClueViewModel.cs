/*
 * Works out which clue resources the player has collected, which of those are still new and which
 * remain to be found, and groups each set by episode. Init builds the three episode maps once,
 * then rebuilds them whenever the checkpoint model changes or a game-resource event arrives for a
 * config of exactly type ClueConfig. A clue counts as found when its resource id is present with a
 * value above zero. It counts as new while no "ClueRevealed_" checkpoint exists for its id. Every
 * map resolves each clue's episode through the quest config and orders each episode's clues by
 * their quest clue order.
 */
using System.Collections.Generic;
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Game.Clues;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace Hollywood.Views.Clues
{
    public class ClueViewModel : Injectable, IClueViewModel
    {
        // CONFIG
        [Inject] private IGameResourceModel gameResources;
        [Inject] private IResourceUtils resUtils;
        [Inject] private IGameResourceCollection gameResourcesCollection;
        [Inject] private ICheckpointModel checkPointModel;
        [Inject] private IQuestCollectionConfig quests;
        [Inject] private IEventManager eventManager;

        /// <summary>
        /// These maps stay null until Init runs, and the getters and HasNewClues read them
        /// directly, so Init must be called before any of them.
        /// </summary>
        private IDictionary<EpisodeConfig, IList<ClueConfig>> charactersToCollectedClues;
        private IDictionary<EpisodeConfig, IList<ClueConfig>> charactersToNewCollectedClues;
        private IDictionary<EpisodeConfig, IList<ClueConfig>> charactersToRemainingClues;


        public ClueViewModel()
        {
        }

        public CharacterConfig CharacterWithMostRecentRemainigClue { get; private set; }


        public IList<ClueConfig> GetCollectedCluesFor(EpisodeConfig episode)
        {
            charactersToCollectedClues.TryGetValue(episode, out var list);
            // An episode with no entry yields a fresh zero-length array rather than null, so
            // callers can iterate without checks but cannot add to the result.
            return list ?? new ClueConfig[0];
        }

        public IList<ClueConfig> GetRemainingCluesFor(EpisodeConfig episode)
        {
            charactersToRemainingClues.TryGetValue(episode, out var list);
            return list ?? new ClueConfig[0];
        }

        public IList<ClueConfig> GetNewCollectedCluesFor(EpisodeConfig episode)
        {
            charactersToNewCollectedClues.TryGetValue(episode, out var list);
            return list ?? new ClueConfig[0];
        }

        public void Init()
        {
            // The maps are built before subscribing, so they are filled even if no event ever
            // fires.
            UpdateModel(null);
            checkPointModel.OnCheckpointChanged += UpdateModel;
            eventManager.AddListener<GameResourceEvent>(HandleGameResourceModelChanged);
        }

        private void HandleGameResourceModelChanged(GameResourceEvent e)
        {
            // This is an exact type match, so events for configs of a type derived from ClueConfig
            // do not trigger a rebuild.
            if (e.config.GetType() == typeof(ClueConfig)) UpdateModel(null);
        }

        private void UpdateModel(CheckpointVO checkpoint)
        {
            // collected clues
            var allFoundCluesConfigs = GetFoundClues(gameResources, resUtils, gameResourcesCollection);
            var newFoundClueConfigs = GetNewClues(allFoundCluesConfigs, checkPointModel);

            // remaining clues to find
            var remainingClues = GetRemainingClues();
            SortClues(remainingClues);


            charactersToCollectedClues = MapEpisodesToClues(allFoundCluesConfigs, quests);
            charactersToNewCollectedClues = MapEpisodesToClues(newFoundClueConfigs, quests);
            charactersToRemainingClues = MapEpisodesToClues(remainingClues, quests);
            CharacterWithMostRecentRemainigClue = null;
        }

        public bool HasNewClues()
        {
            // This counts episodes, not clues. New clues whose episode cannot be resolved are left
            // out of the map, so this can be false while GetNewClues still returns items.
            return charactersToNewCollectedClues.Count > 0;
        }

        public IEnumerable<ClueConfig> GetNewClues()
        {
            var allFoundCluesConfigs = GetFoundClues(gameResources, resUtils, gameResourcesCollection);
            return GetNewClues(allFoundCluesConfigs, checkPointModel);
        }

        /// <summary>
        /// A clue is new while Get finds no checkpoint under "ClueRevealed_" plus its id; for id 7
        /// the key is "ClueRevealed_7". The out value is ignored.
        /// </summary>
        public IEnumerable<ClueConfig> GetNewClues(
            IList<ClueConfig> foundClues,
            ICheckpointModel checkPointModel
        )
        {
            // filter those clues that we've seen already
            var newFoundClueConfigs = foundClues.FindAll(x =>
                !checkPointModel.Get("ClueRevealed_" + x.id, out var chkPointAdded)
            );
            return newFoundClueConfigs;
        }

        public IList<ClueConfig> GetFoundClues(
            IGameResourceModel gameResources,
            IResourceUtils resUtils,
            IGameResourceCollection gameResourcesCollection
        )
        {
            // Resource ids with a value of zero or less are skipped. Ids that resolve to a config
            // other than ClueConfig are dropped by OfType.
            var allFoundCluesConfigs = gameResources
                .GetPresentResourcesId()
                .FindAll(x => resUtils.GetValue(x) > 0)
                .Select(x => gameResourcesCollection.GetGameResource(x))
                .OfType<ClueConfig>();
            return allFoundCluesConfigs;
        }

        public IList<ClueConfig> GetRemainingClues()
        {
            // Both sides are sets, so the difference is every ClueConfig resource not currently
            // found, with any duplicates collapsed.
            var foundClues = new HashSet<ClueConfig>(GetFoundClues(
                gameResources,
                resUtils,
                gameResourcesCollection
            ));
            var allClues = new HashSet<ClueConfig>(gameResourcesCollection.GetResources().OfType<ClueConfig>());
            var remainingClues = allClues.Except(foundClues).ToArray();
            return remainingClues;
        }

        /// <summary>
        ///     maps each clue to the episode it belongs to,
        ///     with the clues of every episode sorted by their order
        /// </summary>
        public IDictionary<EpisodeConfig, IList<ClueConfig>> MapEpisodesToClues(
            IEnumerable<ClueConfig> allClues,
            IQuestCollectionConfig quests)
        {
            var map = new Dictionary<EpisodeConfig, IList<ClueConfig>>();
            foreach (var clue in allClues)
            {
                // CLUE ->  Quest -> Episode
                var episode = quests.GetEpisodeByClue(clue);
                // Clues without an episode appear in none of the maps.
                if (episode != null)
                {
                    // The first clue seen for an episode creates that episode's list, and later
                    // clues append to it.
                    if (!map.TryGetValue(episode, out var list))
                    {
                        list = new List<ClueConfig>();
                        map.Add(episode, list);
                    }

                    list.Add(clue);
                }
            }

            // sort
            foreach (var item in map)
                SortClues(item.Value);

            return map;
        }

        private void SortClues(IList<ClueConfig> list)
        {
            list.CustomOrderBy(x =>
            {
                var clueOrder = quests.GetClueOrder(x);
                // Clues without a configured order get the largest possible key, so in an
                // ascending order they land after every ordered clue. For example, orders 2, none
                // and 1 become 1, 2, then the unordered clue.
                return clueOrder ?? int.MaxValue;
            });
        }

        public bool IsNewClue(GameResourceConfig config)
        {
            // Uses the same key as the new-clue filter, so a config is new exactly when no reveal
            // checkpoint exists for its id.
            return !checkPointModel.HasCheckpoint("ClueRevealed_" + config.id);
        }
    }
}
