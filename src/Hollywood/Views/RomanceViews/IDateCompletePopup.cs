/*
 * Declares the date-complete popup. It has a replay event and setters for data, rewards,
 * character, message, replay cost and gate values, with gate data given as a milestone view data
 * object.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.Game.Characters;
using FenbeVex.RomanceSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public interface IDateCompletePopup : IPopUpView, IMonoBehaviour
    {
        event Action OnReplay;
        /// <summary>
        /// Takes the character name, an array of distributed progress values and the overall date
        /// progress as a float.
        /// </summary>
        void SetData(string characterName, float[] distributedProgress, float dateProgress);
        void AddReward(int value, GameResourceConfig resource, Sprite sprite);
        void SetCharacter(CharacterView character);
        void SetMessage(string value);
        void SetReplayCost(int value);
        void SetGatePercentage(float gatePercentage);
        void SetGateData(RomanceCharacterMilestoneViewData data);
    }
}
