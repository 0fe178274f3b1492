/*
 * Wraps the injected popup manager so a caller can open a given popup and set it up with one call.
 * The popups covered are the store, the game settings, the bug report, out-of-resource, the clue
 * view, the romance view, and several OK-style login and logout notices. Most methods call Show
 * with the same flag pattern and then configure the returned view through SetData, InitView,
 * NavigateToTab or its back-button type. Some methods clear the screen first, either with HideAll
 * or with HideActivePopup, which spares an ErrorConfirmPopup. The coop logout flows take the first
 * accepted or active coop quest from the global quest model and close it out through
 * ForceLogoutFailCoopquest when the matching button is pressed.
 */
using System;
using Hollywood.Configs;
using Hollywood.Controllers;
using Hollywood.Models;
using Hollywood.Views;
using Hollywood.Views.Clues;
using Hollywood.Views.GameSettings;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.Relationship;
using Hollywood.Views.Relationship.RelationshipTab;
using Hollywood.Views.RomanceViews;
using Hollywood.Views.UI;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.CommonUI;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;

using ITween = FenbeVex.Utilities.Tweening.ITween;
using Tweening = FenbeVex.Utilities.Tweening;
using FenbeVex.Game.Clues;

using FenbeVex.CheckpointSystem;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine;
using FenbeVex;

namespace Assets.Hollywood.Views
{
    public class ViewUtil : Injectable, IUtility
    {
        [Inject]
        PopUpManager popupManager;

        [Inject]
        IGameResourceModel gameResources;

        [Inject]
        IResourceUtils resUtils;

        [Inject]
        IGameResourceCollection gameResourcesCollection;

        [Inject]
        IQuestCollectionConfig quests;

        [Inject]
        ICheckpointModel checkpoints;

        [Inject]
        GlobalModel globalModel;

        [Inject]
        GlobalViewModel gobalViewModel;
        public void ShowStorePopup()
        {
            popupManager.Show<IStoreView>(null, true, false, false, true);
        }

        public void ShowGameSettingsView()
        {
            // Settings opens only when it is not already showing and no full-screen popup is
            // active, so it never stacks on itself or over full-screen content.
            if (CanShowSettingsButton())
            {
                popupManager.Show<GameSettingsPopup>(null, true, false, false, true);
            }
        }

        bool CanShowSettingsButton()
        {
            if (popupManager.IsThisPopupActive<GameSettingsPopup>())
            {
                return false;
            }

            if (popupManager.IsAnyFullScreenPopupActive)
            {
                return false;
            }

            return true;
        }

        public void ShowSendReportPopop(Action onHidden)
        {
            // Every open popup is cleared first so the report popup stands alone; the caller's
            // onHidden is attached after Show returns and fires when this popup closes.
            popupManager.HideAll();

            var popup = popupManager.Show<SendReportPopup>(null, true, true, false, true);
            popup.OnHidden += onHidden;
        }

        public void ShowOutOfEnergyPopup(GameResourceEnum res)
       {
            // This overload hides all popups first, while the GameResourceConfig overload below
            // opens on top of whatever is already shown.
            popupManager.HideAll();
            
            var popup = popupManager.Show<OutOfResourcePopup>(null, true, true, false, true);
            popup.InitView(res);
        }

        public void ShowOutOfEnergyPopup(GameResourceConfig res) {
            var popup = popupManager.Show<OutOfResourcePopup>(null, true, true, false, true);
            popup.InitView(res);
        }

        public void ShowCustomOutOfEnergyPopup(QuestModel quest) {
            // The prefab comes from the quest config and is cast to OutOfResourcePopup, so the
            // configured prefab must be of that type or the cast throws; it is then set up for
            // Energy, injected, and given the quest's custom values.
            var popup = (OutOfResourcePopup)popupManager.Show(quest.config.customOutOfEnergyPopUp, null, true, true);
            popup.InitView(GameResourceEnum.Energy);
            popup.InjectMono();
            popup.SetProperties(quest.config.customOutOfEnergyPopUpValues);
        }

        public IPopUpView ShowPokerTable(ClueViewModel clueModel)
        {
            var popup = popupManager.Show<IClueView>(null, true, false, false, true);
            popup.SetData(clueModel);
            return popup;
        }

        public IPopUpView ShowRelationshipPopup(RomanceTabId tabId, CharacterConfig character = null) {
            var popup = popupManager.Show<IRomancePopup>(null, true, false, false, true);
            popup.NavigateToTab(tabId, character);
            return popup;
        }

        public void ShowLoginFailedPopup()
        {
            HideActivePopup();
            var popup = popupManager.Show<IOkPopUp>(null, true, true, false, true);
            // Both arguments here are localization keys, whereas the wrong-user branch below
            // passes an already translated and formatted message.
            popup.SetData("loginFailed.title", "loginFailed.message");
            popup.BackButtonType = PopupBackButtonType.Close;
        }

        public void ShowLinkedUserLoginFailedPopup(string userName)
        {
            HideActivePopup();

            var popup = popupManager.Show<IOkPopUp>(null, true, true, false, true);

            // A null or empty name selects the generic no-user message; otherwise the translated
            // wrong-user template is formatted with userName.
            if (string.IsNullOrEmpty(userName))
            {
                popup.SetData("loginFailedWrongUser.title", "loginFailedNoUser.message");
            }
            else
            {
                popup.SetData("loginFailedWrongUser.title", string.Format("loginFailedWrongUser.message".Translate(), userName));
            }

            popup.BackButtonType = PopupBackButtonType.Close;
        }

        public void ShowInviteSentFailedPopup()
        {
            HideActivePopup();
            var popup = popupManager.Show<IOkPopUp>(null, true, true, false, true);
            popup.SetData("inviteFriendSendFailed.title", "inviteFriendSendFailed.message");
        }

        public void ShowForceLogoutPopup() {
            HideActivePopup();
            var popup = popupManager.Show<IOkPopUp>(null, true, true, false, true);
            // The confirm action only hides the popup, and the back button is set not to close it,
            // so dismissal goes through that confirm callback.
            popup.SetData("forcelogout.header", "forcelogout.text", () => {
                popup.Hide();
            });
            popup.BackButtonType = PopupBackButtonType.NotCloseable;
        }

        public void ShowLogoutFailCoopQuestsPopup(QuestModel coopQuest,Action callback) {
            var popup = popupManager.Show<IOkPopUp>(null, true, true, false, true);
            popup.BackButtonType = PopupBackButtonType.Close;
            // The first callback, on the button labelled Logout, closes out the coop quest and
            // then dispatches the caller's callback; the second only hides the popup.
            popup.SetData("logout.warning.title",
                "logout.warning.text",
                () => {
                    ForceLogoutFailCoopquest(coopQuest);
                    callback.Dispatch();
                },
                () => {
                    popup.Hide();
                }, confirmButtonText: "Logout");
        }
        public void ShowLoginCancelledFailCoopQuestsPopup(bool isLoggedIn, Action callBack) {

            // Gathers the quests that are Accepted or Active and flagged as coop; only the first
            // of them is used below.
            var coopQuestsLeftActive = globalModel.questsModel.AllQuests.FindAll(y => (y.State == QuestStateEnum.Accepted || y.State == QuestStateEnum.Active) && y.config.isCoop).ToList();

            QuestModel coopQuest = coopQuestsLeftActive.Count <= 0 ? null : coopQuestsLeftActive.First();
            // Nothing is shown, and callBack is not dispatched, unless the user is logged out and
            // a coop quest is still open.
            if (!isLoggedIn && coopQuest!=null) {
                HideActivePopup();
                var popup = popupManager.Show<IOkPopUp>(null, true, true, false, true);
                popup.BackButtonType = PopupBackButtonType.Close;
                // The callbacks swap roles compared with the logout popup: the confirm button,
                // labelled Login, dispatches callBack, while the other callback closes out the
                // coop quest.
                popup.SetData("logout.warning.title",
                    "logout.warning.text",
                    () => {
                        callBack.Dispatch();
                    },
                    () => {
                        ForceLogoutFailCoopquest(coopQuest);
                    }, confirmButtonText: "Login");
            }


        }

        /// <summary>
        /// A null quest is ignored. When the quest is in its finished scene for the current scene
        /// name it is only finished; in any other scene it is finished and then collected.
        /// </summary>
        private void ForceLogoutFailCoopquest(QuestModel coopQuest) {
            if (coopQuest != null) {
                if (coopQuest.IsInFinishedScene(gobalViewModel.currentSceneConfig.sceneName)) {
                    coopQuest.Finish();
                }
                else {
                    coopQuest.Finish();
                    coopQuest.Collect();
                }
            }
        }

        void HideActivePopup() {
            PopupView popup;
            popupManager.GetActivePopup(out popup);

            // The check compares the exact runtime type, so a subclass of ErrorConfirmPopup would
            // still be hidden.
            if (popup != null && popup.GetType() != typeof(ErrorConfirmPopup)) {
                popup.Hide();
            }
        }
    }
}
