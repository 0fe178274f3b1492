/*
 * Indexes a list of resource configs by id so one can be found by id, by enum or by resource type,
 * and rejects duplicate ids at construction. The constructor fills the dictionary once. The
 * GetGameResource overloads read only that dictionary, while GetResources copies the list. The two
 * explicit ITestableConfig members let tests change this state.
 */
using System.Collections.Generic;
using FenbeVex.Common.Exceptions;
using FenbeVex.Enums;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;

namespace FenbeVex.Game.GameResourceSystem.Configs
{
    public class GameResourceCollection : ITestableConfig, IGameResourceCollection
    {
        /// <summary>
        /// Holds the same list instance passed to the constructor; the assignment copies only the
        /// reference.
        /// </summary>
        public IList<GameResourceConfig> gameResources;

        private Dictionary<int, GameResourceConfig> resouceDatas = new Dictionary<int, GameResourceConfig>();

        public GameResourceCollection(IList<GameResourceConfig> gameResources)
        {
            this.gameResources = gameResources;
            // A null list throws here. An empty list leaves the lookup empty, so every id lookup
            // returns null.
            foreach (var gameResource in gameResources)
            {
                // A repeated id stops construction, and the message names both configs that share
                // it, for example two entries with id 7.
                if (resouceDatas.ContainsKey(gameResource.id))
                {
                    resouceDatas.TryGetValue(gameResource.id, out var otherGameResource);
                    throw new InvalidDataException($"two game resources found with id:{gameResource.id}, check {gameResource.name}, {otherGameResource.name}");
                }

                resouceDatas.Add(gameResource.id, gameResource);
            }
        }

        public virtual GameResourceConfig GetGameResource(GameResourceEnum resourceId)
        {
            // The enum is cast straight to its integer value, so it only finds a config whose id
            // equals that number.
            return GetGameResource((int) resourceId);
        }

        public virtual GameResourceConfig GetGameResource(int resourceId)
        {
            // For an unknown id, res stays null, so callers get null rather than an exception.
            resouceDatas.TryGetValue(resourceId, out var res);
            return res;
        }

        public virtual GameResourceConfig GetGameResource(GameResourceType type)
        {
            // Linear scan that returns the first config of the type, or null if none matches; when
            // several share a type, the one returned follows dictionary enumeration order.
            foreach (var res in resouceDatas.Values)
            {
                if (res.type == type)
                {
                    return res;
                }
            }

            return null;
        }

        public IList<GameResourceConfig> GetResources()
        {
            // guard against IoC adding results to this list
            var result = new List<GameResourceConfig>(gameResources);
            return result;
        }

        void ITestableConfig.AddGameResource(GameResourceConfig res)
        {
            var resList = gameResources.ToList();
            resList.Add(res);
            gameResources = resList.ToArray();
            resouceDatas = new Dictionary<int, GameResourceConfig>();
            resouceDatas.Add(res.id, res);
        }

        void ITestableConfig.InjectResourceData(Dictionary<int, GameResourceConfig> resouceDatas)
        {
            // Replaces only the id lookup; gameResources, and so GetResources, keep their previous
            // contents.
            this.resouceDatas = resouceDatas;
        }
    }
}
