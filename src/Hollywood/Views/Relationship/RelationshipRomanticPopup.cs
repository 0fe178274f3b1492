/*
 * Two-tab romance popup, with the Relationship and RomanceActivities tabs each selected by a
 * toggle. Init maps each toggle to a tab id and a tab view type. Switching a toggle on creates
 * that view under anchor and switching it off hides and removes it, so one tab view exists at a
 * time. CanShow on the EventTriggerUnlockUI of the activities toggle decides where an Auto
 * navigation lands and whether the locked tooltip button is hidden or wired up. OnDestroy drops
 * the toggle listeners before tearing down the open tab.
 */
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Views.RomanceViews;
using Hollywood.Views.Relationship.RelationshipTab;
using Hollywood.Views.UI;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship
{
    public class RelationshipRomanticPopup : PopupView, IRomancePopup
    {
        [SerializeField] Toggle relationshipViewToggle;
        [SerializeField] Toggle romanceActivitiesViewToggle;
        [SerializeField] RomanticAppointmentsPip romanceActivitiesPip;
        [SerializeField] GameObject anchor;
        [SerializeField] Button tooltipTriggerRomanceViewToggle;
        [SerializeField] RectTransform tooltipAnchorPanel;

        [Inject] FenbeVex.Core.UI.IWidgetManager widgetManager;
        [Inject] RomanticAppointmentsViewModel viewModel;

        protected RomancePopupTab currentTab;

        private EventTriggerUnlockUI romanceActivitiesEventTrigger;
        /// <summary>
        /// Filled by RegisterToggler and read by NavigateToTab; OnDestroy sets it to null.
        /// </summary>
        private IDictionary < RomanceTabId, Toggle> togglerById = new Dictionary<RomanceTabId, Toggle>();

        private RomanceTabId AutoTabId
        {
            get
            {
                // Auto lands on RomanceActivities when CanShow is true, otherwise on Relationship.
                return romanceActivitiesEventTrigger.CanShow ? RomanceTabId.RomanceActivities : RomanceTabId.Relationship;
            }
        }

        public override void Init()
        {
            base.Init();

            // Fetched first because AutoTabId and the tooltip setup read it.
            romanceActivitiesEventTrigger = romanceActivitiesViewToggle.As<EventTriggerUnlockUI>();
            // Only Relationship starts on; setting isOn after adding the listener fires it when
            // the value changes, so the Relationship tab can be built during Init.
            RegisterToggler<RelationshipView2>(relationshipViewToggle, RomanceTabId.Relationship, true);
            RegisterToggler<RomanticCalenderView>(romanceActivitiesViewToggle, RomanceTabId.RomanceActivities);
            RegisterTooltipRomanceCalenderView();
            RegisterPip(romanceActivitiesPip, viewModel.GetPipRomanceActivitiesCondition);
        }

        public void SetTooltip(RomanceTabId tabId, string message)
        {
            // NOP
        }

        public void NavigateToTab(RomanceTabId tabId, CharacterConfig character)
        {
            // Auto means pick automatically; an id without a registered toggle throws
            // KeyNotFoundException.
            tabId = tabId == RomanceTabId.Auto ? AutoTabId : tabId;
            var toggler = togglerById[tabId];
            // If the toggle is already on, onValueChanged does not fire and the current tab stays.
            toggler.isOn = true;
        }

        private void RegisterToggler<ViewClass>(Toggle toggler, RomanceTabId tabId, bool isActive = false) where ViewClass : RomancePopupTab
        {
            toggler.onValueChanged.AddListener(UpdateTab<ViewClass>);
            togglerById[tabId] = toggler;
            toggler.isOn = isActive;
        }

        private void RegisterTooltipRomanceCalenderView()
        {
            // CanShow is checked once here; a locked state at Init wires the button to show the
            // locked tooltip.
            if (romanceActivitiesEventTrigger.CanShow)
            {
                tooltipTriggerRomanceViewToggle.gameObject.SetActive(false);
            }
            else
            {
                tooltipTriggerRomanceViewToggle.onClick.AddListener(TooltipHandler);
            }
        }

        private void TooltipHandler()
        {
            string subTitle = string.Format("romanticcalendar.tooltip.locked.header".Translate());
            string text = string.Format("romanticcalendar.tooltip.locked.text".Translate());

            TooltipView tooltipView = widgetManager.Show<TooltipView>(tooltipAnchorPanel, false, false, false, true);
            tooltipView.SetData(subTitle, text, null, null, null);
            // The tooltip sits under tooltipAnchorPanel, aligned below the activities toggle.
            tooltipView.SetPosition(romanceActivitiesViewToggle.transform.position, AbstractTooltipView.Aligment.BOTTOM);
        }

        private void RegisterPip(RomanticAppointmentsPip pip, System.Func<bool> pipCondition)
        {
            // The view-model condition is added with the and type before the pip is injected and
            // initialised.
            pip.AddCheckCondition(pipCondition, RomanticAppointmentsPip.ConditionType.and);
            pip.InjectMono();
            pip.Init();
        }

        private void UpdateTab<T>(bool toggleValue) where T : RomancePopupTab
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

        private void ShowTab<T>() where T : RomancePopupTab
        {
            // Re-selecting the tab already shown keeps the existing view instead of rebuilding it.
            if (currentTab is T)
            {
                return;
            }

            // Clearing the anchor first leaves the new tab as its only child.
            anchor.transform.RemoveChildren();
            currentTab = widgetManager.Show<T>(anchor.transform) as RomancePopupTab;
            currentTab.ShowTab();
        }

        private void HideCurrentTab()
        {
            if (currentTab == null)
            {
                return;
            }

            currentTab.HideTab();
            anchor.transform.RemoveChildren();
            currentTab = null;
        }

        protected override void OnDestroy()
        {
            // Listeners go first so toggle changes during teardown no longer reach UpdateTab.
            relationshipViewToggle.onValueChanged.RemoveAllListeners();
            romanceActivitiesViewToggle.onValueChanged.RemoveAllListeners();

            HideCurrentTab();

            togglerById = null;

            base.OnDestroy();
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
        }

        protected override void DisableInteractiveItems()
        {
            // nop
        }
    }
}
