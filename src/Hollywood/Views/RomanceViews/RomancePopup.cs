/*
 * Tabbed romance popup in which each registered toggle maps to a tab type and a tab id. Switching
 * a toggle on has the widget manager create that tab under the anchor, and switching it off hides
 * the current tab. NavigateToTab resolves the Auto id from the romance model and turns the
 * matching toggle on, which drives the same path. Init also sets up four notification pips with
 * view-model conditions and hides the tooltip, which SetTooltip later aligns with a tab's toggle.
 * A RomancePopupEvent is dispatched with shown true on Start and shown false on OnDestroy.
 */
using System.Collections.Generic;
using Hollywood.Views.FTUE;
using Hollywood.Views.Relationship;
using Hollywood.Views.Relationship.RelationshipTab;
using Hollywood.Views.RomanceViews.RomanceInterestTab;
using Hollywood.Views.RomanceViews.RomanceLeaderboardTab;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.RelationshipSystem;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomancePopup : PopupView, IRomancePopup
    {
        [SerializeField] Toggle relationshipViewToggle;
        [SerializeField] Toggle romanceInterestViewToggle;
        [SerializeField] Toggle romanceActivitiesViewToggle;
        [SerializeField] Toggle romanceLeaderboardViewToggle;
        [SerializeField] Toggle romanceGestureViewToggle;
        [SerializeField] Toggle addressBookViewToggle;

        [SerializeField] RomanticAppointmentsPip romanceActivitiesPip;
        [SerializeField] RomanticAppointmentsPip romanceInterestPip;
        [SerializeField] RomanticAppointmentsPip romanceGesturetPip;
        [SerializeField] RomanticAppointmentsPip romanceAddressBookPip;

        [SerializeField] RomanceTooltipView tooltipView;

        [Inject] IWidgetManager widgetManager;

        [Inject] RomanticAppointmentsViewModel viewModel;
        [Inject] IRomanceModel romanceModel;

		/// <summary>
		/// The tab instance last shown; ShowTab compares its type to avoid recreating the same tab.
		/// </summary>
		protected RomancePopupTab currentTab;

		/// <summary>
		/// Parent for tab instances; its children are removed before each new tab and when a tab is
		/// hidden.
		/// </summary>
		[SerializeField] GameObject anchor;

		/// <summary>
		/// Filled by RegisterToggler: id to toggle for navigation and tooltips, and tab type to id
		/// for the events raised in ShowTab.
		/// </summary>
		IDictionary<RomanceTabId, Toggle> idToToggler = new Dictionary<RomanceTabId, Toggle>();
		IDictionary<System.Type, RomanceTabId> tabToId = new Dictionary<System.Type, RomanceTabId>();

        RomanceTabId AutoTabId
        {
            get
            {
                // Auto resolves to the interest tab when the model asks for the romance menu by
                // default, otherwise to the relationship tab.
                return romanceModel.ShowRomanceMenuByDefault ? RomanceTabId.RomanceInterest : RomanceTabId.Relationship;
            }
        }

        public override PopupBackButtonType BackButtonType
        {
            get
            {
                // While a FingerPointerView is present in the scene the back button has no effect;
                // the search runs on every read.
                FingerPointerView fingerPointer = FindObjectOfType<FingerPointerView>();

                if (fingerPointer)
                {
                    return PopupBackButtonType.NoEffect;
                }

                return backButtonType;
            }

            set { backButtonType = value; }
        }

        public override void Init()
        {
            base.Init();

            // Each toggle is forced off, so no tab is shown until navigation or a tap; a toggle
            // that was on calls HideCurrentTab, which returns early while currentTab is null.
            RegisterToggler<RelationshipView2>(relationshipViewToggle, RomanceTabId.Relationship, false);
            RegisterToggler<RomanceInterestTabView>(romanceInterestViewToggle, RomanceTabId.RomanceInterest, false);
            RegisterToggler<RomanticCalenderView>(romanceActivitiesViewToggle, RomanceTabId.RomanceActivities, false);
            RegisterToggler<RomanceLeaderboardTabView>(romanceLeaderboardViewToggle, RomanceTabId.RomanceLeaderbaord, false);

            RegisterPip(romanceActivitiesPip, viewModel.GetPipRomanceActivitiesCondition);
            RegisterPip(romanceInterestPip, viewModel.GetPipRomanceInterestCondition);
            RegisterPip(romanceGesturetPip, viewModel.GetPipRomanceGestureCondition);
            RegisterPip(romanceAddressBookPip, viewModel.GetPipRomanceAddressBookCondition);
            // The interest pip also gets an OR condition, added after its AND condition and Init.
            romanceInterestPip.AddCheckCondition(viewModel.GetIsRomanceTabPipEnabledCondition, RomanticAppointmentsPip.ConditionType.or);

            tooltipView.Active = false;
        }

        void Start()
        {
            new RomancePopupEvent { view = this, shown = true }.Dispatch();
        }

        public void SetTooltip(RomanceTabId tabId, string message)
        {
            tooltipView.SetData(message);

            SetTooltipPosition(tabId);

            tooltipView.Active = true;
        }

        private void SetTooltipPosition(RomanceTabId tabId)
        {
            Toggle toggler;
            idToToggler.TryGetValue(tabId, out toggler);
            
            // Only the height is taken from the toggle, so the tooltip lines up with that tab's
            // row and keeps its own x and z.
            tooltipView.Position = new Vector3(
                    tooltipView.Position.x,
                    toggler.transform.position.y,
                    tooltipView.Position.z);
        }

        public void NavigateToTab(RomanceTabId tabId, CharacterConfig character)
        {
            tabId = tabId != RomanceTabId.Auto ? tabId : AutoTabId;

            // After Auto is resolved the id must be one registered in Init; the dictionary indexer
            // throws KeyNotFoundException for any other.
            Toggle toggler = idToToggler[tabId];
            // Turning the toggle on runs UpdateTab and so ShowTab; if it is already on, Unity
            // raises no change.
            toggler.isOn = true;
        }

        private void RegisterToggler<TViewClass>(Toggle toggler, RomanceTabId tabId, bool isActive = false) where TViewClass : RomancePopupTab
        {
			tabToId[typeof (TViewClass)] = tabId;
			idToToggler[tabId] = toggler;
            // The method group is bound to TViewClass, so each toggle shows its own tab type.
            toggler.onValueChanged.AddListener(UpdateTab<TViewClass>);
			toggler.isOn = isActive;
        }

        private void RegisterPip(RomanticAppointmentsPip pip, System.Func<bool> pipCondition)
        {
            pip.AddCheckCondition(pipCondition, RomanticAppointmentsPip.ConditionType.and);
            pip.InjectMono();
            pip.Init();
        }

        private void UpdateTab<T>(
            bool toggleValue) where T : RomancePopupTab
        {
            if (toggleValue)
            {
                ShowTab<T>();
            }
            else
            {
                HideCurrentTab();
            }
        }

        private void ShowTab<T>()
			where T : RomancePopupTab
		{
            if (currentTab is T)
			{
                return;
			}

			anchor
                .transform
                .RemoveChildren();

            // The widget manager's result for T is cast to the shared tab base so HideCurrentTab
            // can call HideTab on it.
            currentTab = (RomancePopupTab)widgetManager
                .Show<T>(
                    anchor.transform,
                    true,
                    true,
                    false,
                    false
			    );

            currentTab.ShowTab();

			RomanceTabId tabId;
			tabToId.TryGetValue(typeof (T), out tabId);

			tooltipView.Active = false;

            // Only the interest and relationship tabs raise a tab-viewed event.
            switch (tabId)
            {
                case RomanceTabId.RomanceInterest:
                    { new RomanceInterestTabViewEvent().Dispatch(); break; }
                case RomanceTabId.Relationship:
                    { new RelationshipInterestTabViewEvent().Dispatch(); break; }
                default:
                    break;
            }
        }
	
		private void HideCurrentTab()
		{
            if (currentTab == null)
			{
				return;
			}

            currentTab.HideTab();

			anchor
				.transform
				.RemoveChildren();
		}

		protected override void OnDestroy()
		{
			new RomancePopupEvent { view=this, shown = false }.Dispatch();
			relationshipViewToggle.onValueChanged.RemoveAllListeners();
			romanceInterestViewToggle.onValueChanged.RemoveAllListeners();
            romanceActivitiesViewToggle.onValueChanged.RemoveAllListeners();

            HideCurrentTab();
            idToToggler = null;

			base.OnDestroy();
		}

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
        }

        /// <summary>
        /// Empty override: calls to DisableInteractiveItems do nothing here and the base version is
        /// not run.
        /// </summary>
        protected override void DisableInteractiveItems()
        {
        }
    }
}
