/*
 * Declares the milestone level-up popup. It has milestone data, rewards, the character view, and
 * steps to the next major or minor milestone.
 */
using FenbeVex.Core.UI;
using FenbeVex.Game.Characters;
using FenbeVex.RomanceSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceMilestoneLevelupPopup : IPopUpView, IMonoBehaviour
    {
        void SetData(RomanceCharacterMilestoneViewData data);
        void AddReward(int value, GameResourceConfig resource, Sprite sprite);
        /// <summary>
        /// Overload for rewards shown as preformatted text with a message, rather than as an amount
        /// and a resource config.
        /// </summary>
        void AddReward(string standardValue, Sprite sprite, string message);
        void SetCharacter(CharacterView character);
        void ShowNextMajorLevelupMilesone();
        void ShowNextMinorLevelupMilesone();
    }
}
