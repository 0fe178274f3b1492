/*
 * Holds serialized references to debug tab buttons, section rects, a button prefab and input
 * fields for fake message, friend and date values, all set in the inspector. Its own code only
 * hides the popup's GameObject in Start, so it begins hidden.
 */
using FenbeVex;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.Utilities;
using Hollywood.Configs;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FenbeVex.UserSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Configs;
using FenbeVex.IoC.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FenbeVex.ClickRecorderSystem;

namespace FenbeVex.QuateVel.View
{
    public class DebugPopup : PopupView
    {
        [SerializeField] Button generalButton;
        [SerializeField] Button closeButton;
        [SerializeField] Button questsButton;
        [SerializeField] Button questsStatsButton;
        [SerializeField] Button xpButton;
        [SerializeField] Button languagesButton;
        [SerializeField] RectTransform languagesRect;
        [SerializeField] Button clickRecorderButton;
        [SerializeField] RectTransform clickRecorderRect;

        [SerializeField] RectTransform generalRect;
        [SerializeField] RectTransform levelRect;
        [SerializeField] RectTransform questsRect;
        [SerializeField] RectTransform questsStatRect;
        [SerializeField] RectTransform charactersRect;
        [SerializeField] GameObject debugViewButtonPrefab;
        [SerializeField] GameObject panel;
        [SerializeField] GameObject anchor;

        [SerializeField] InputField fakeMessagesAmount;
        [SerializeField] InputField fakeFriendsAmount;
        [SerializeField] InputField dateEndPercentage;

        private void Start()
        {
            // Start runs once in the component's lifetime, so re-enabling the object later does
            // not hide it again.
            this.gameObject.SetActive(false);
        }

    }
}
