/*
 * Declares lookup of game resource configs by enum id, by integer id or by resource type, plus
 * retrieval of the full list.
 */
using FenbeVex.Enums;
using FenbeVex.UserResourceEngine.Configs;
using System.Collections;
using System.Collections.Generic;

namespace FenbeVex.Game.GameResourceSystem.Configs
{
    public interface IGameResourceCollection
    {
        /// <summary>
        /// There are three overloads. The enum and int forms take an id, while the GameResourceType
        /// form looks up by type.
        /// </summary>
        GameResourceConfig GetGameResource(GameResourceEnum resourceId);
        GameResourceConfig GetGameResource(int resourceId);
        GameResourceConfig GetGameResource(GameResourceType type);
        IList<GameResourceConfig> GetResources();
    }
}
