/*
 * A popup view for dressing up a character: it turns button, slider, list and toggle input into
 * outward events and draws whatever state it is given. Init must run before anything else, because
 * it collects the category buttons, takes the zoom animator, subscribes every control and builds
 * the character that AddColor, SetClothes and PlayCharacterAnimation forward to. Category clicks
 * also lock the character's rotation and drive its zoom before the event goes out.
 * ShowSubcategories keeps the last collection it built, so the panel is rebuilt only when a
 * different collection instance arrives.
 */
namespace Hollywood.Views.DressUpViews
{
	using System;
	using System.Collections.Generic;
	using Assets.FenbeVex.Game.Characters;
	using FenbeVex.ResourcesEngine;
	using FenbeVex.IoC;
	using FenbeVex.Configs;
	using FenbeVex.Controls.ListView;
	using FenbeVex.Core.UI;
	using FenbeVex.Game;
	using FenbeVex.Game.Characters;
	using FenbeVex.Game.Clothes;
	using FenbeVex.Localization;
	using FenbeVex.UI;
	using FenbeVex.Utilities;
	using FenbeVex.Enums;
	using FenbeVex.UserResourceEngine.Configs;
	using FenbeVex.UserResourceEngine.Utils;
	using UI;
	using VisualEffects;
	using UnityEngine;
	using UnityEngine.UI;

	public class DressUpView : PopupView, IDressUpView
	{
		/// <summary>
		/// Each event is raised only from a control handler in this class, so the view forwards
		/// user input and leaves the decisions to its subscribers.
		/// </summary>
		public event Action OnDoneButton;

		public event Action OnBuySoftCurrencyClick;

		public event Action OnBuyHardCurrencyClick;

		public event Action<ClothesCategory> OnCategoryChanged;

		public event Action<ClothesSubcategory> OnSubcategoryChanged;

		public event Action<DressUpStoreItem> OnItemClicked;

		public event Action<DressUpStoreItem> OnItemRemoveClicked;

		public event Action<DressUpStoreColor> OnColorClicked;

		public event Action<bool> OnPurchasedOnlyChanged;

		public event Action OnRandomizeClicked;

		public event Action OnCancelClicked;

		public event Action OnGiftClicked;

		[HeaderAttribute("Character")]
		[SerializeField]
		private Transform characterPlaceholder;
		/// <summary>
		/// Sorting layer and order are copied onto the character in Init, so changing them later
		/// has no effect on a character that already exists.
		/// </summary>
		[SerializeField] private string sortingLayer;
		[SerializeField] private int sortingOrder;
		[SerializeField] private CharacterRotation characterRotation;
		[SerializeField] private Animator purchaseParticle;
		[SerializeField] private Transform characterBackground;

		[HeaderAttribute("Store")]
		[SerializeField] private GameObject storeItemTemplate;
		[SerializeField] private GameObject colorItemTemplate;
		[SerializeField] private GameObject subcategoriesPanel;
		[SerializeField] private GameObject colorsPanel;
		[SerializeField] private GameObject purchasedOnlyPanel;
		[SerializeField] private Slider purchasedOnlySlider;
		[SerializeField] private Button sliderButton;
		[SerializeField] private ClothesStoreListView storeListView;
		[SerializeField] private ClothesSubcategoryButton subcategoryButtonTemplate;

		[HeaderAttribute("Resources Bar")]
		[SerializeField] private GameObject resourcesPanel;
		[SerializeField] private GameObject playerImagePanel;

		[SerializeField] private StandardText statusAmountText;
		[SerializeField] private Button statusTooltipTrigger;
		[SerializeField] private StandardText cashAmountText;
		[SerializeField] private Button cashTooltipTrigger;
		[SerializeField] private StandardText diamondsAmountText;
		[SerializeField] private Button diamondsTooltipTrigger;
		[SerializeField] private Button buySoftCurrencyButton;
		[SerializeField] private Button buyHardCurrencyButton;


        [HeaderAttribute("Window")]
		[SerializeField] private Button cancelButton;
		[SerializeField] private Button doneButton;
		[SerializeField] private Button randomizeButton;
		[SerializeField][HeaderAttribute("ScrollRect")] private ScrollRect itemScrollRect;
		/// <summary>
		/// In a Unity ScrollRect a vertical normalized position of 1 is the top and 0 is the
		/// bottom, so this value must stay within that range.
		/// </summary>
		[SerializeField] private float firstStatusItemPosition;

		[SerializeField][HeaderAttribute("Temp")] private CharacterConfig characterConfig;

		[SerializeField][HeaderAttribute("Gifting")] private Button giftButton;
		[SerializeField] private Transform giftRibbon;
		[SerializeField] private StandardText giftRibbonText;
		[SerializeField] private Transform friendBackground;

		/// <summary>
		/// Created once in Init; every method that forwards to it throws if Init has not run.
		/// </summary>
		private CharacterView character;

		/// <summary>
		/// Hashed once so that SetTrigger does not hash the string on every purchase.
		/// </summary>
		private static readonly int PurchaseTrigger = Animator.StringToHash("Purchase");

		[Inject]
		private IResourceManager resManager;
		[Inject]
		private IClothesStoreModel clothesStoreModel;
        [Inject]
		private IDressUpHelper dressUpHelper;
		[Inject]
		private IResourceUtils resUtils;
        [Inject]
		private IWidgetManager widgetManager;
        [Inject]
		private IVisualEffectsMediator visualEffectsMediator;
		[Inject]
		private ILocalizationManager localization;

		private IList<ClothesCategoryButton> categoryButtons;
		private Animator characterZoomAnimator;
		/// <summary>
		/// Compared by reference in ShowSubcategories: a new collection with the same contents
		/// still causes a rebuild.
		/// </summary>
		private IEnumerable<ClothesSubcategory> currentSubcategories;

		public bool SubcategoriesPanelVisible
		{
			get { return subcategoriesPanel.activeSelf; }
			set { subcategoriesPanel.SetActive(value); }
		}

		public bool ColorsPanelVisible
		{
			get { return colorsPanel.activeSelf; }
			set { colorsPanel.SetActive(value); }
		}

		/// <summary>
		/// The slider serves as a two-state switch: only an exact value of 1 reads as true. Setting
		/// a different value fires onValueChanged, which raises OnPurchasedOnlyChanged.
		/// </summary>
		public bool ShowPurchasedOnly
		{
			get { return purchasedOnlySlider.value == 1f; }
			set { purchasedOnlySlider.value = value ? 1f : 0f; }
		}

		public int StatusAmount
		{
			// The label text is the only place the value is kept, so the getter parses what is
			// shown; text that is not an integer makes int.Parse throw.
			get { return int.Parse(statusAmountText.text); }
			set { statusAmountText.text = value.ToString(); }
		}

		public int CashAmount
		{
			get { return int.Parse(cashAmountText.text); }
			set { cashAmountText.text = value.ToString(); }
		}

		public int DiamondsAmount
		{
			get { return int.Parse(diamondsAmountText.text); }
			set { diamondsAmountText.text = value.ToString(); }
		}

		public bool ResourcesHUDShown
		{
			get { return resourcesPanel.activeSelf; }
			set { resourcesPanel.SetActive(value); }
		}

		public bool PlayerImageHUDShown
		{
			get { return playerImagePanel.activeSelf; }
			set { playerImagePanel.SetActive(value); }
		}

		public IMZListViewDataSource<DressUpStoreItem> StoreDataSource
		{
			get { return storeListView.DataSource; }
			set { storeListView.DataSource = value; }
		}

		public override void Init()
		{
			base.Init();
			// The factory is needed only to build the character further down in Init.
			CharacterFactory characterFactory = new CharacterFactory(resManager, dressUpHelper);

			categoryButtons = GetComponentsInChildren<ClothesCategoryButton>();

            // This animator receives the Zoomed bool from SetCategory whenever a category is
            // chosen.
            characterZoomAnimator = characterPlaceholder.As<Animator>();

			foreach (var categoryButton in categoryButtons)
			{
				categoryButton.OnSelected += OnCategoryChangeHandler;
			}

			// Both paths lead to the same event: the button flips ShowPurchasedOnly, which moves
			// the slider, which calls this listener.
			purchasedOnlySlider.onValueChanged.AddListener(PurchasedOnlySliderChangedHandler);
			sliderButton.onClick.AddListener(() =>
			                                 {
				                                 ShowPurchasedOnly = !ShowPurchasedOnly;
			                                 });

			storeListView.onItemClick += OnItemClickHandler;
			storeListView.onItemRemoveClick += OnItemRemoveClickHandler;

			doneButton.onClick.AddListener(OnDoneButtonHandler);
			randomizeButton.onClick.AddListener(OnRandomizeButtonHandler);
			cancelButton.onClick.AddListener(OnCancelButtonHandler);

			// The lambdas read the event field only at click time, so handlers subscribed after
			// Init are still reached.
			buyHardCurrencyButton.onClick.AddListener(() => OnBuyHardCurrencyClick.Dispatch());
			buySoftCurrencyButton.onClick.AddListener(() => OnBuySoftCurrencyClick.Dispatch());
			giftButton.onClick.AddListener(OnGiftButtonHandler);

			// Each of the three tooltips looks up its resource config, translates the resource
			// name and a fixed message key, and opens the tooltip at its own trigger's position.
			statusTooltipTrigger.onClick.AddListener(() =>
			{
				GameResourceConfig resourceConfig = resUtils.GetGameResourceConfig(GameResourceEnum.PlayerImage);
				string resourceName = resourceConfig.resourceName.Translate();
				string message = string.Format("hud.tooltip.playerimage.text".Translate());

				ShowTooltipView(null, message, resourceName, resourceConfig.sprite, statusTooltipTrigger.transform.position);
			});

			cashTooltipTrigger.onClick.AddListener(() =>
			{
				GameResourceConfig resourceConfig = resUtils.GetGameResourceConfig(GameResourceEnum.Cash);
				string resourceName = resourceConfig.resourceName.Translate();
				string message = string.Format("hud.tooltip.cash.text".Translate());

				ShowTooltipView(null, message, resourceName, resourceConfig.sprite, cashTooltipTrigger.transform.position);
			});

			diamondsTooltipTrigger.onClick.AddListener(() =>
			{
				GameResourceConfig resourceConfig = resUtils.GetGameResourceConfig(GameResourceEnum.Diamonds);
				string resourceName = resourceConfig.resourceName.Translate();
				string message = string.Format("hud.tooltip.diamonds.text".Translate());

				ShowTooltipView(null, message, resourceName, resourceConfig.sprite, diamondsTooltipTrigger.transform.position);
			});

			// Gives the effects mediator the status label's transform, which it can use as a
			// target for reputation effects.
			visualEffectsMediator.SetReputationView(statusAmountText.transform);

			// The character is built from the serialized config and parented with
			// worldPositionStays false, so it takes on the placeholder's local frame and scale.
			character = characterFactory.CreateCharacter(characterConfig);
			
			character.SortingOrder = sortingOrder;
			character.SortingLayer = sortingLayer;
			character.name = "Character";
			character.transform.SetParent(characterPlaceholder, false);
			DirtyHack(character);

			// The scale grows with screen height over width: on a 1920 by 1080 portrait screen,
			// 1920/1080 ≈ 1.778, and 1.778 × 1.2833333 ≈ 2.28. The cast to float keeps the
			// division from being an integer division.
			float aspectModifier = (float)Screen.height / Screen.width;
			float sizeForIPhone123 = 1.2833333f;
			float scaleModifier = sizeForIPhone123 * aspectModifier;
			
			Vector3 scale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
			// The same scale goes on the placeholder and on both backgrounds, so the character and
			// whichever background is active stay matched.
			characterPlaceholder.localScale = scale;
			characterBackground.localScale = scale;
			friendBackground.localScale = scale;
		}

		public void AddColor(ColorConfig colorConfig)
		{
			character.AddColor(colorConfig);
		}

		public void SetClothes(IEnumerable<ClothesConfig> clothesConfigs)
		{
			character.SetClothes(clothesConfigs);
		}

		public void SetScrollRectPositionToFirstItemThatGivesStatus()
		{
			// Only the vertical axis carries the stored position; x is pinned to 0.
			itemScrollRect.normalizedPosition = new Vector2(0.0f, firstStatusItemPosition);
		}

		public void SetColors(IEnumerable<DressUpStoreColor> items)
		{
			// Old buttons are cleared first, so each call replaces the color list instead of
			// adding to it.
			colorsPanel.RemoveChildren();
			foreach (var item in items)
			{
				ColorButton button = Instantiate(colorItemTemplate, colorsPanel.transform, false).As<ColorButton>();
				button.Item = item;

				Button buttonDispatch = button.As<Button>();
				// Each click closure captures its own copy, so every button dispatches its own
				// color.
				DressUpStoreColor storedItem = item;
				buttonDispatch.onClick.AddListener(() => { OnColorClicked.Dispatch(storedItem); });
			}
		}

		public void SetCategoryState(ClothesCategory category, bool pinState)
		{
			// When no button has the category, the call does nothing.
			ClothesCategoryButton button = categoryButtons.Find(x => x.Category == category);

			if (button != null)
			{
				button.SetData(pinState);
			}
		}

		public void ShowSubcategories(IEnumerable<ClothesSubcategory> subcategories, ClothesSubcategory selected)
		{
			// Returns early when the same collection instance is passed again, which keeps the
			// current toggle selection.
			if (subcategories == currentSubcategories)
			{
				return;
			}

			currentSubcategories = subcategories;
			subcategoriesPanel.RemoveChildren();

			// Passing null leaves the panel empty and caches null, so a second null call returns
			// at the first check.
			if (subcategories == null)
			{
				return;
			}

			ToggleGroup toggleGroup = subcategoriesPanel.As<ToggleGroup>();
			ToggleButton firstToggle = null;

			foreach (var subcategory in subcategories)
			{
				ClothesSubcategoryButton button = Instantiate(subcategoryButtonTemplate, subcategoriesPanel.transform);
				ToggleButton toggle = button.As<ToggleButton>();
				toggle.group = toggleGroup;
				toggle.isOn = false;
				// While gifting, the new-items notification is never shown.
				var showNotification = !clothesStoreModel.IsGifting && clothesStoreModel.IsThisSubCategoryHasNewItems(subcategory);
				toggleGroup.RegisterToggle(toggle);

				string initTrKey = string.Format("dressup.subcategory.{0}", subcategory.ToString());

				// The toggle was just switched off, so !toggle.isOn is true here and the badge
				// depends only on showNotification.
				button.SetData(localization[initTrKey], subcategory, OnSubcategoryChangeHandler, showNotification && !toggle.isOn);

				// The first toggle is taken as the default and is replaced only by a later match.
				// For [A, B, C] with B selected: A is taken first, then B matches, and C leaves B
				// in place. If nothing matches, A stays selected.
				if (subcategory == selected || firstToggle == null)
				{
					firstToggle = toggle;
				}
			}

			// The chosen toggle is switched on only after all toggles are registered, so the group
			// ends with just that one on.
			if (firstToggle != null)
			{
				firstToggle.isOn = true;
			}
		}

		public void PlayCharacterAnimation(string triggerName)
		{
			character.PlayAnimation(triggerName);
		}

		public void PlayPurchaseAnimation()
		{
			// The purchase particle is optional; without it, nothing plays.
			if (purchaseParticle != null)
			{
				purchaseParticle.SetTrigger(PurchaseTrigger);
			}
		}

		public void SetFriendBackground()
		{
			// Swaps the normal background for the friend background; no method in this class swaps
			// them back.
			characterBackground.gameObject.SetActive(false);
			friendBackground.gameObject.SetActive(true);
		}

		public void EnableGiftRibbon(string userName)
		{
			giftRibbonText.text = userName;
			giftRibbon.gameObject.SetActive(true);
		}

		public void DisableFaceCategories()
		{
			// Hides the head and makeup category buttons together with the color panel.
			ClothesCategoryButton headCategory = categoryButtons.Find(x => x.Category == ClothesCategory.Head);
			ClothesCategoryButton makeupCategory = categoryButtons.Find(x => x.Category == ClothesCategory.Makeup);

			colorsPanel.SetActive(false);
			ColorsPanelVisible = false;
			headCategory.gameObject.SetActive(false);
			makeupCategory.gameObject.SetActive(false);
		}

		public void DisableGiftButton()
		{
			giftButton.gameObject.SetActive(false);
		}

		public void DisableRandomizeButton()
		{
			randomizeButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Public, so a caller can finish the same way the done button does.
		/// </summary>
		public void OnDoneButtonHandler()
		{
			OnDoneButton.Dispatch();
		}

		private void OnItemClickHandler(DressUpContentButton button, DressUpStoreItem data)
		{
			OnItemClicked.Dispatch(data);
		}

		private void OnItemRemoveClickHandler(DressUpContentButton button, DressUpStoreItem data)
		{
			OnItemRemoveClicked.Dispatch(data);
		}
		
		/// <summary>
		/// The zoom state is read from the button's own ShouldZoom, not from the shouldZoom
		/// parameter.
		/// </summary>
		private void OnCategoryChangeHandler(ClothesCategoryBaseButton<ClothesCategory> category, bool shouldZoom)
		{
			SetCategory(category);
			OnCategoryChanged.Dispatch(category.Category);
		}

		private void OnSubcategoryChangeHandler(ClothesCategoryBaseButton<ClothesSubcategory> category, bool shouldZoom)
		{
			OnSubcategoryChanged.Dispatch(category.Category);
		}

		private void PurchasedOnlySliderChangedHandler(float value)
		{
			// Only an exact 1 counts as on, matching the ShowPurchasedOnly getter.
			OnPurchasedOnlyChanged.Dispatch(value == 1f);
		}

		private void OnRandomizeButtonHandler()
		{
			OnRandomizeClicked.Dispatch();
		}

		private void OnCancelButtonHandler()
		{
			OnCancelClicked.Dispatch();
		}

		private void OnGiftButtonHandler()
		{
			OnGiftClicked.Dispatch();
		}

		private void SetCategory(ClothesCategoryBaseButton<ClothesCategory> category)
		{
			// The cast works because Init subscribes only ClothesCategoryButton instances to this
			// handler.
			ClothesCategoryButton clothesCategory = (ClothesCategoryButton)category;

			// Zoomed categories lock rotation and first turn the character back to angle 0, so it
			// is shown facing forward while zoomed.
			characterRotation.Locked = clothesCategory.ShouldZoom;

			if (clothesCategory.ShouldZoom)
			{
				characterRotation.RotateTo(0f);
			}

			characterZoomAnimator.SetBool("Zoomed", clothesCategory.ShouldZoom);
		}

		private void DirtyHack(CharacterView characterView)
		{
			// Keeps the renderer's x and y and sets its local z to 0.
			CharacterRenderer renderer = characterView.GetComponentInChildren<CharacterRenderer>();
			Vector3 position = renderer.transform.localPosition;
			renderer.transform.localPosition = new Vector3(position.x, position.y, 0f);
		}
		
		private void ShowTooltipView(string header, string msg, string resourceName, Sprite sprite, Vector3 position)
		{
			// The tooltip opens under this view's parent rather than under the view itself, then
			// gets its text and sprite and is placed below the trigger position.
			var tooltipView = widgetManager.Show<Views.UI.TooltipView>(transform.parent, false, false, false, true);
			tooltipView.SetData(header, msg, resourceName, sprite);
			tooltipView.SetPosition(position, AbstractTooltipView.Aligment.BOTTOM);
		}
	}
}
