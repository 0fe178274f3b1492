/*
 * Declares how resource data is supplied: one config can be added, or a whole dictionary of
 * configs keyed by int can be injected.
 */
using FenbeVex.UserResourceEngine.Configs;
using System.Collections.Generic;

namespace FenbeVex.Game.GameResourceSystem.Configs
{
    public interface ITestableConfig
    {
        void AddGameResource(GameResourceConfig res);

        void InjectResourceData(Dictionary<int, GameResourceConfig> resouceDatas);
    }
}
