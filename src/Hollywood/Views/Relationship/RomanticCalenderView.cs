/*
 * Drives the romance calendar tab. It shows a list of available appointments, three appointment
 * slots, and a character panel with level and relationship points. ShowTab marks the view open and
 * passes it to the appointments controller. The public methods then rebuild or update the list,
 * the slots and the character panel. Clicks on child widgets are forwarded through
 * OnStartAppointmentClicked and OnAppointmentSlotClicked. Several methods end with
 * DispatchOnUpdateTutorial so tutorial state follows each change. UpdateWidgets creates the
 * currency bars that Init later initialises, so it must run first.
 */
using System;
using System.Collections.Generic;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.QuestsViews.Rewards;
using Hollywood.Views.RomanceViews;
using Hollywood.Views.UI;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Game.Characters;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.IoC;
using FenbeVex.RelationshipSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship
{
    public class RomanticCalenderView : RomancePopupTab, IRomanticCalenderView
    {
        [SerializeField] [Header("Calender View")]
        private Transform appointmentWidgetHolder;

        [SerializeField] private Transform appointmentSlotsHolder;

        [SerializeField] [Header("Status Bars")] private Transform diamondsBarPanel;

        [SerializeField] private Transform cashBarPanel;

        [SerializeField] [Header("Character Info")]
        private Image characterImage;

        [SerializeField] private Slider slider;

        [SerializeField] private StandardText levelText;

        [SerializeField] private StandardText pointsText;

        [Header("Character")] [SerializeField] private Transform characterPlaceholder;

        [SerializeField] private string sortingLayer;

        [SerializeField] private int sortingOrder;

        [SerializeField] private Button tooltipTrigger;

        /// <summary>
        /// Created in Init from the slider and points text. It animates the points bar only while
        /// the level is below the cap.
        /// </summary>
        private AnimatedSliderText animatedSliderText;

        public event Action<IRomanticAppointmentWidget> OnStartAppointmentClicked;

        public event Action<IRomanticAppointmentSlotWidget> OnAppointmentSlotClicked;

        private DiamondsBarView diamondsBarView;
        private CashBarView cashBarView;

        [Inject] private RomanticAppointmentsViewModel viewModel;
        [Inject] private RomanticAppointmentConfigCollection romanticConfig;
        [Inject] private IRelationshipHelper relationshipHelper;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private PopUpManager popupManager;
        [Inject] private IDressUpHelper dressUpHelper;
        [Inject] private IResourceManager resManager;
        [Inject] private GameConfig gameConfig;
        [Inject] private IRomanticAppointmentsController romaticAppointmentsController;

        /// <summary>
        /// Created in Init, so UpdateCharacter depends on Init having run.
        /// </summary>
        private CharacterFactory characterFactory;

        /// <summary>
        /// These hold the values from the last ShowCharacterInfo call. UpdateValues and
        /// IsMaxLevelReached read them.
        /// </summary>
        private int currentLevel;
        private int currentPoints;
        private int maxPoints;

        /// <summary>
        /// The character shown last. ShowCharacterInfo compares it to skip rebuilding the model,
        /// and it also decides the level cap and tooltip rewards.
        /// </summary>
        private CharacterConfig character;

        internal override void HideTab()
        {
            globalViewModel.RomanceActivitiesViewIsOpen = false;
            globalViewModel.DispatchOnUpdateTutorial();
        }

        internal override void ShowTab()
        {
            globalViewModel.RomanceActivitiesViewIsOpen = true;
            globalViewModel.DispatchOnUpdateTutorial();
            // Passes itself to the controller after the open flag is set and the tutorial is
            // notified.
            romaticAppointmentsController.ShowView(this);
        }

        public override void Init()
        {
            base.Init();
            animatedSliderText = new AnimatedSliderText(slider, pointsText);
            animatedSliderText.Inject();

            globalViewModel.RomanceActivitiesViewIsOpen = true;

            // diamondsBarView and cashBarView are only assigned in UpdateWidgets, so that call
            // must come before Init.
            diamondsBarView.InitValues();
            cashBarView.InitValues();

            characterFactory = new CharacterFactory(resManager, dressUpHelper);

            tooltipTrigger.onClick.AddListener(HandleTooltipTriggerClicked);
        }

        private void HandleTooltipTriggerClicked()
        {
            // The tooltip is parented to this view and then positioned to the right of the
            // trigger.
            TooltipView tooltip = widgetManager.Show<TooltipView>(transform, false, false, false, true);
            RelationshipCharacterViewData relationshipCharacterViewData =
                relationshipHelper.ToRelationshipCharacter(character);
            // At the level cap, the tooltip uses the max text keys and shows no rewards. Below the
            // cap, it lists the next level's rewards.
            if (IsMaxLevelReached)
            {
                tooltip.SetData("romanticappointment.tooltip.header.max", "romanticappointment.tooltip.info.max", null, null);
            }
            else
            {
                tooltip.SetData("romanticappointment.tooltip.header", "romanticappointment.tooltip.info",
                    null, null, relationshipCharacterViewData.nextLevelRewards);
            }

            tooltip.SetPosition(tooltipTrigger.transform.position, AbstractTooltipView.Aligment.RIGHT);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            globalViewModel.RomanceActivitiesViewIsOpen = false;
            tooltipTrigger.onClick.RemoveListener(HandleTooltipTriggerClicked);
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            // Clearing before Show keeps one bar per panel when UpdateWidgets runs more than once.
            diamondsBarPanel.RemoveChildren();
            diamondsBarView = widgetManager.Show<DiamondsBarView>(diamondsBarPanel, false, false, false, false);

            cashBarPanel.RemoveChildren();
            cashBarView = widgetManager.Show<CashBarView>(cashBarPanel, false, false, false, false);
        }

        /// <summary>
        /// Fills the editor preview with four appointment widgets and three slot widgets, each in
        /// its own preview state.
        /// </summary>
        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.EditorUpdateWidgets();

            appointmentWidgetHolder.RemoveChildren();
            for (int i = 0; i < 4; i++)
            {
                RomanticAppointmentWidget appointmentWidget =
                    widgetManager.Show<RomanticAppointmentWidget>(appointmentWidgetHolder, false, false, false, false);
                appointmentWidget.EditorUpdateWidgets();
            }

            appointmentSlotsHolder.RemoveChildren();
            for (int j = 0; j < 3; j++)
            {
                RomanticAppointmentSlotWidget appointmentWidget =
                    widgetManager.Show<RomanticAppointmentSlotWidget>(appointmentSlotsHolder, false, false, false,
                        false);
                appointmentWidget.EditorUpdateWidgets();
            }
        }

        public void CreateAppointments(List<RomanticAppointmentVO> available, RomanticAppointmentConfigCollection configs)
        {
            appointmentWidgetHolder.RemoveChildren();

            // During the tutorial, appointments are sorted by ascending appointmentPoolType to
            // give a set order. List.Sort works in place, so the caller's list is reordered too.
            if (viewModel.IsTutorialActive())
            {
                available.Sort((a, b) =>
                {
                    RomanticAppointmentConfig aConfig = configs.GetConfig(a);
                    RomanticAppointmentConfig bConfig = configs.GetConfig(b);
                    return aConfig.appointmentPoolType.CompareTo(bConfig.appointmentPoolType);
                });
            }

            foreach (RomanticAppointmentVO vo in available)
            {
                RomanticAppointmentConfig config = configs.GetConfig(vo);
                RomanticAppointmentReward rewards = configs.GetReward(config);

                RomanticAppointmentWidget widget =
                    widgetManager.Show<RomanticAppointmentWidget>(appointmentWidgetHolder, false, false, false, false);
                widget.SetItem(config, vo, false, rewards);
                // Forwards the clicked widget. The view's event is read only at click time.
                widget.OnStartAppointmentClicked += i => OnStartAppointmentClicked.Dispatch(i);
            }

            globalViewModel.DispatchOnUpdateTutorial();
        }

        /// <summary>
        /// Adds widgets only for appointments not already shown, matching with ==. For example,
        /// with widgets for A and B and available A, B, C, only C is added. Existing widgets are
        /// never removed here. SetItem gets true, whereas CreateAppointments passes false.
        /// </summary>
        public void AddAppointments(List<RomanticAppointmentVO> available, RomanticAppointmentConfigCollection configs)
        {
            IRomanticAppointmentWidget[] widgets =
                appointmentWidgetHolder.GetComponentsInChildren<IRomanticAppointmentWidget>();

            List<RomanticAppointmentVO> add =
                available.FindAll(vo => widgets.Find(x => x.vo == vo) == null);

            foreach (RomanticAppointmentVO vo in add)
            {
                RomanticAppointmentConfig config = configs.GetConfig(vo);
                RomanticAppointmentReward rewards = configs.GetReward(config);

                RomanticAppointmentWidget widget =
                    widgetManager.Show<RomanticAppointmentWidget>(appointmentWidgetHolder, false, false, false, false);
                widget.SetItem(config, vo, true, rewards);
                widget.OnStartAppointmentClicked += i => OnStartAppointmentClicked.Dispatch(i);
            }
        }

        public void CreateSlots(List<int> available, Dictionary<int, RomanticAppointmentVO> activeAppointments,
            RomanticAppointmentConfigCollection configs)
        {
            appointmentSlotsHolder.RemoveChildren();

            // Always builds three slots, with the slot id equal to the child index.
            // SlotsConfig.slots therefore needs at least three entries. A slot is locked when its
            // index is not in available: with available {0, 1}, slot 2 is locked.
            for (int i = 0; i < 3; i++)
            {
                RomanticAppointmentSlotWidget slotWidget =
                    widgetManager.Show<RomanticAppointmentSlotWidget>(appointmentSlotsHolder, false, false, false,
                        false);

                // InitSlot runs before CreateSlot, because CreateSlot reads the lock flag and slot
                // set here.
                slotWidget.InitSlot(i, viewModel.SlotsConfig.slots[i], !available.Contains(i));
                slotWidget.OnSlotClicked += w => OnAppointmentSlotClicked.Dispatch(w);

                viewModel.GetActiveForSlot(i, out RomanticAppointmentVO vo, out RomanticAppointmentConfig config, out RomanticAppointmentReward rewards);
                slotWidget.CreateSlot(vo, config, rewards);
            }

            globalViewModel.DispatchOnUpdateTutorial();
        }

        /// <summary>
        /// freeSlot is used as a child index. This works because CreateSlots adds slots in id order
        /// 0, 1, 2, so freeSlot must be in that range.
        /// </summary>
        public void StartAppointment(IRomanticAppointmentWidget widget, RomanticAppointmentVO vo, int freeSlot)
        {
            widget.DestroyAnimated();

            Transform slot = appointmentSlotsHolder.GetChild(freeSlot);
            IRomanticAppointmentSlotWidget slotWidget = slot.GetComponent<IRomanticAppointmentSlotWidget>();

            // Config and rewards come from the injected collection, not from the caller.
            RomanticAppointmentConfig config = romanticConfig.GetConfig(vo);
            RomanticAppointmentReward rewards = romanticConfig.GetReward(config);

            slotWidget.StartAppointment(vo, config, rewards);

            globalViewModel.DispatchOnUpdateTutorial();
        }

        public void CollectAppointment(IRomanticAppointmentSlotWidget widget)
        {
            widget.CollectSlot();

            globalViewModel.DispatchOnUpdateTutorial();
        }

        public IRomanticAppointmentSlotWidget GetSlotWidgetByIndex(int nextSlotToUnlock)
        {
            // Uses the same child-index-to-slot-id ordering as StartAppointment.
            return appointmentSlotsHolder.GetChild(nextSlotToUnlock).AsI<IRomanticAppointmentSlotWidget>();
        }

        public void ShowCharacterInfo(CharacterConfig character, int level, int points, int max, bool animated)
        {
            currentLevel = level;
            currentPoints = points;
            maxPoints = max;
            // The model is rebuilt only when a different character object arrives. The level and
            // points are refreshed on every call.
            if (this.character != character)
            {
                this.character = character;
                UpdateCharacter(character);
            }
            UpdateValues(animated);
        }

        private void UpdateValues(bool animated)
        {
            // At the cap, both texts switch to fixed keys and the slider is set full without
            // animation.
            if (IsMaxLevelReached)
            {
                levelText.TextKey = "resources.cap_max";
                pointsText.TextKey = "resources.cap_more_comming_soon";
                slider.value = slider.maxValue;
            }
            else
            {
                levelText.text = currentLevel.ToString();
                animatedSliderText.SetProgress(currentPoints, maxPoints, animated);
            }
        }

        private void UpdateCharacter(CharacterConfig character)
        {
            // The old model is cleared first. The callback then parents the new view under the
            // placeholder and sets up its animation for this character.
            characterPlaceholder.RemoveChildren();
            characterFactory.LoadBundleAndCreateCharacter(character, characterView =>
            {
                characterView.transform.SetParent(characterPlaceholder, false);
                characterView.SetUILayer(4);
                CharacterAnimationView animationView = characterView.GetComponentInChildren<CharacterAnimationView>();
                animationView.InjectMono();
                animationView.Init();
                animationView.Character = character;
            });
        }

        /// <summary>
        /// Shows the second tutorial popup with only its close button visible.
        /// </summary>
        public void ShowTutorialPopup()
        {
            RomanceAppointmentTutorialPopup popups = popupManager.Show<RomanceAppointmentTutorialPopup>(null, true, false, false, true);
            popups.HeaderText = "romanticappointment.tutorialpopup2.header";
            popups.Text1 = "romanticappointment.tutorialpopup2.text1";
            popups.Text2 = "romanticappointment.tutorialpopup2.text2";
            popups.CancelButtonVisible = false;
            popups.PremiumButtonVisible = false;
            popups.CloseButtonVisible = true;
            popups.IsSecondPopup = true;
        }

        private bool IsMaxLevelReached
        {
            // Compares the stored level against the cap for the stored character. For example,
            // with a cap of 10, level 10 returns true and level 9 returns false.
            get { return currentLevel >= gameConfig.GetRelationshipLevelCap(character); }
        }
    }
}
