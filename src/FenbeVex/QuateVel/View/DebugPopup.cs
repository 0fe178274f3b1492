using FenbeVex;
using FenbeVex.Host;
using FenbeVex.Controllers.DebugTools;
using FenbeVex.Controllers.Offices;
using FenbeVex.PlatformAPIs;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UI.Events;
using FenbeVex.Utilities;
using Hollywood.Configs;
using Hollywood.Host;
using UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FenbeVex.UserSystem;
using FenbeVex.QuestEngine.Configs;
using ItemConfig = FenbeVex.Controllers.Commands.Inventory.ItemConfig;
using FenbeVex.Configs;
using FenbeVex.Controllers.Scrolls;
using FenbeVex.IoC.Commands;
using FenbeVex.Controllers.Currencies;
using FenbeVex.IoC.Notifications;
using Newtonsoft.Json;
using static FenbeVex.QuateVel.View.LoadFileExtension;
using R = FenbeVex.Configs.RandomCollection;
using FenbeVex.IoC.Mediators;
using FenbeVex.QuateVel.Views.Components;
using Configs;
using FenbeVex.Controllers.Popup;
using Hollywood.Controllers.Nodes;
using Newtonsoft.Json.Linq;
using FenbeVex.QuateVel.Services.SettingService;
using static FenbeVex.QuateVel.Mediators.SetSettingSection;
using static FenbeVex.QuateVel.Mediators.GetXPSystem;
using FenbeVex.QuateVel.Services.FileStorageServices;
using QuateVel.Models;
using FenbeVex.QuateVel.Utils;
using Hollywood.Host.Session;
using FenbeVex.ClickRecorderSystem;
using UI.QuestPopup;

namespace FenbeVex.QuateVel.View
{
    /// <summary>
    /// Root of the debug screens; the serialized references link its tab buttons and panels.
    /// </summary>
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
            // Deactivated on its first frame, so the popup stays hidden until something activates
            // it again.
            this.gameObject.SetActive(false);
        }

    }
}
