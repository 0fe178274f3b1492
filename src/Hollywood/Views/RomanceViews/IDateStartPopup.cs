/*
 * Declares the date-start popup. It has a title and time left, temptation data, rewards, a
 * condition with a sprite, and a read-only StartDate flag.
 */
using FenbeVex.Core.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public interface IDateStartPopup : IPopUpView, IMonoBehaviour
    {
        bool StartDate { get; }
        void SetData(string title, int endTimeLeft);
        /// <summary>
        /// Risks and multiplier arrive as preformatted strings.
        /// </summary>
        void AddTemptationData(string risks, string multiplier);
        void AddReward(int value, GameResourceConfig resource, Sprite sprite);
        void SetCondition(string value, Sprite sprite);
    }
}
