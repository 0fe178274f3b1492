/*
 * Clue resource config extended with clues to remove and reward transactions; callers null-check
 * rewards before applying them.
 */
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;

namespace FenbeVex.Game.Clues
{
    public class ClueConfig : GameResourceConfig
    {
        public ClueConfig[] cluesToBeRemoved;
        public GameResourceTransaction[] rewards;
    }
}
