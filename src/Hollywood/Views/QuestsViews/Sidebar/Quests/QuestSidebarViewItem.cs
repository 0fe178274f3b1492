/*
 * Shows one quest as an entry in the sidebar. It binds to a QuestSidebarItemViewModel and redraws
 * when the model raises OnQuestUpdated, when the object is enabled, and when Active is set true on
 * an item still new on the sidebar. Each sidebar state it picks is stored on the view model and
 * fired as an animator trigger of the same name. A per-second callback from the time provider
 * keeps the state icon current. A quest that leaves a locked state is flagged and handed to the
 * sidebar manager, and PlayUnlockAnimation clears that flag after unlockAnimationTime seconds.
 */
using System;
using System.Collections;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Graphic.PhotoBoothItems;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public class QuestSidebarViewItem : UIView, ISidebarItemView<SidebarItemData>
    {
        [SerializeField] private RectTransform rectTransform;

        [Header("Item")]
        [SerializeField] private Sprite defaultIconSprite;
        [SerializeField] private Sprite mysteryBackgroundImage;
        [SerializeField] private Sprite defaultBackground;

        [SerializeField] private Image lockImage;
        [SerializeField] private Image stateIcon;
        /// <summary>
        /// UpdateOpenIcon picks among these four sprites in a fixed priority: timer, then
        /// relationship, then gender-specific (romance), then standard.
        /// </summary>
        [SerializeField] private Sprite standardOpenSprite;
        [SerializeField] private Sprite relationshipOpenSprite;
        [SerializeField] private Sprite romanceOpenSprite;
        [SerializeField] private Sprite timerOpenSprite;


        [SerializeField] private Image icon;
        [SerializeField] private Image newQuestMark;
        [SerializeField] private Button questButton;

        [SerializeField] private Image timer;
        [SerializeField] private Image card;

        [SerializeField] private Animator animator;

        public GameObject unlockParticlePrefab;
        public Transform unlockParticlePanel;


        /// <summary>
        /// onClick carries the clicked item and fires only when the click passes the sidebar
        /// manager check, while OnClickEvent fires on every click before that check.
        /// </summary>
        public event Action<QuestSidebarViewItem> onClick;
        public event Action OnClickEvent;

        public CharacterConfig AffiliatedCharacter => affiliatedCharacter;
        public QuestSidebarItemViewModel ViewModel { get { return viewModel; } set { SetViewModel(value); } }
        /// <summary>
        /// The getter reads viewModel directly and throws if no model is bound, whereas the setter
        /// quietly does nothing in that case.
        /// </summary>
        public bool Selected { get { return viewModel.Selected; } set { SetSelected(value); } }

        public override bool Active
        {
            get
            {
                return base.Active;
            }
            set
            {
                // Only items still new on the sidebar redraw here, so their "new" animation can
                // start once the object is active, since triggers are skipped on an inactive
                // animator.
                base.Active = value;
                if (viewModel != null)
                {
                    if (value && viewModel.IsNewOnSidebar)
                    {
                        UpdateView();
                    }
                }
            }
        }

        public RectTransform MyRectTransform => rectTransform;

        CharacterConfig affiliatedCharacter;
        private QuestSidebarItemViewModel viewModel;


        [Inject]
        private LocationModel locationModel;

        [Inject]
        private LocationSystemUtils locationUtils;

        [Inject]
        private Config config;

        [Inject]
        private IPhotoCache photoCache;

        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private FenbeVex.Localization.ILocalizationManager localization;
        /// <summary>
        /// Seconds the unlock animation runs before the quest is removed from the sidebar manager's
        /// unlocked list.
        /// </summary>
        [SerializeField] private float unlockAnimationTime = 4;

        [Inject]
        private Hollywood.Views.Sidebar.SidebarManager sidebarManager;

        [Inject]
        private IResourceManager resourceManager;

        [Inject]
        private FenbeVex.Audio.AudioManager audioManager;

        [Inject] private FenbeVex.UserResourceEngine.Utils.IResourceUtils resUtils;

        public override void Init()
        {
            base.Init();



            // Paired with the unsubscribe in Uninit; the tick only refreshes the state icon.
            timeProvider.OnSecondUpdate += UpdateOnSecond;
        }


        private void Start()
        {
            questButton.onClick.AddListener(OnClickedHandler);
        }

        public override void Uninit()
        {
            base.Uninit();

            if (timeProvider != null)
            {
                timeProvider.OnSecondUpdate -= UpdateOnSecond;
            }
            if (viewModel != null)
            {
                viewModel.OnQuestUpdated -= UpdateView;
                viewModel.Dispose();
            }
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.EditorUpdateWidgets();
        }


        private void PlayNewAnimations()
        {
            // When the animator is inactive nothing happens and IsNewOnSidebar stays true, so the
            // new animation is tried again on the next redraw.
            if (viewModel != null && animator != null && animator.gameObject.activeInHierarchy)
            {
                if (viewModel.Locked)
                {
                    SetSidebarState(SidebarState.NewQuestLocked);
                }
                else
                {
                    SetSidebarState(SidebarState.NewQuestAvailable);
                }

                // Cleared so the new-quest animation plays once per item.
                viewModel.IsNewOnSidebar = false;
            }
        }

        private void SetSidebarState(SidebarState value)
        {
            viewModel.State = value;
            // The state is stored even when the animator cannot play it, so UpdateView's
            // locked-to-unlocked check still sees it later; "this != null" is Unity's
            // destroyed-object test.
            if (this != null && animator != null && animator.isActiveAndEnabled)
            {
                animator.SetTrigger(viewModel.State.ToString());
            }
        }

        IEnumerator LockAnimationHnadler()
        {

            yield return new WaitForSeconds(unlockAnimationTime);
            // The item may be destroyed during the wait, so Unity's null test guards the model and
            // manager calls.
            if (this != null && this.transform != null)
            {
                viewModel.UnlockingAnimationShouldPlay = false;
                sidebarManager.RemoveUnlockedFromList(viewModel.Quest);
            }
        }

        public void PlayUnlockAnimation()
        {
            SetSidebarState(SidebarState.UnlockAnimation);
            // The coroutine runs on CoroutineExecutor rather than on this component.
            CoroutineExecutor.StartCoroutine(LockAnimationHnadler(), null);

        }

        public void PlayCollectedAnimation()
        {
            SetSidebarState(SidebarState.Collected);
        }



        private void OnClickedHandler()
        {
            OnClickEvent.Dispatch();

            // Without a sidebar manager, or while a conversation is active, the click goes no
            // further than OnClickEvent: selection, onClick and the sound are skipped.
            if (sidebarManager == null || sidebarManager.conversationActive)
            {
                return;
            }

            // Each accepted click toggles selection, so a second click on the same item deselects
            // it.
            viewModel.Selected = !viewModel.Selected;

            onClick.Dispatch(this);

            audioManager.PlaySound(audioManager.Config.clickSound, false);

            if (newQuestMark != null)
            {
                // The new-quest mark is refreshed after the click with the same IsNewQuest test
                // that UpdateView uses.
                newQuestMark.gameObject.SetActive(viewModel.IsNewQuest(timeProvider));
            }
        }

        public override void OnClick()
        {
            base.OnClick();
            // Routes UIView's OnClick through the same handler as the button.
            OnClickedHandler();
            OnClickEvent.Dispatch();
        }


        private void SetSelected(bool selected)
        {
            if (viewModel == null)
            {
                return;
            }

            viewModel.Selected = selected;
        }

        private void SetViewModel(QuestSidebarItemViewModel viewModel)
        {
            // The old model is detached first so the item redraws only for the model it currently
            // shows.
            if (this.viewModel != null)
            {
                this.viewModel.OnQuestUpdated -= UpdateView;
            }

            viewModel.OnQuestUpdated += UpdateView;

            this.viewModel = viewModel;
        }




        private void OnEnable()
        {
            UpdateView();
        }

        public void UpdateView()
        {
            // Any missing reference or an inactive object stops the redraw; OnEnable calls it
            // again once the object becomes active.
            if (animator == null || questButton == null || viewModel == null || icon == null || card == null || !gameObject.activeInHierarchy)
            {
                return;
            }

            UpdateOpenIcon();

            // While an unlock animation is pending, state, background and icon are left untouched
            // so the animation is not overridden; only the open icon above is refreshed.
            if (viewModel.UnlockingAnimationShouldPlay)
            {
                return;
            }

            if (newQuestMark != null)
            {
                newQuestMark.gameObject.SetActive(viewModel.IsNewQuest(timeProvider));
            }
            // Active quests skip the lock check entirely and always show the mystery background.
            if (viewModel.Quest.State == QuestStateEnum.Active)
            {
                SetSidebarState(SidebarState.Active);
                questButton.image.sprite = mysteryBackgroundImage;
            }
            else
            {
                questButton.image.sprite = defaultBackground;

                var lockData = FenbeVex.QuestEngine.Utilities.QuestSidebarUtils.GetResourceConditionLock(viewModel.Quest, resUtils, config.Characters, localization, locationModel, locationUtils);

                // Any lock data, meaning some resource condition is unmet, marks the quest locked.
                viewModel.Locked = lockData != null;

                if (viewModel.IsNewOnSidebar)
                {
                    PlayNewAnimations();
                }
                else if (viewModel.State == SidebarState.Locked || viewModel.State == SidebarState.NewQuestLocked)
                {
                    if (!viewModel.Locked)
                    {
                        viewModel.UnlockingAnimationShouldPlay = true;
                        sidebarManager.AddUnlockedToList(viewModel.Quest);
                    }
                    else
                    {
                        UpdateState();
                    }
                }
                else
                {
                    UpdateState();
                }
            }

            card.gameObject.SetActive(viewModel.IsMysteryQuest);

            affiliatedCharacter = viewModel.AffiliatedCharacter;

            // The player's photo comes from the photo cache by key through a callback, so the icon
            // may change after this method returns.
            if (affiliatedCharacter != null && affiliatedCharacter.isPlayer)
            {
                // Handle Player Character
                photoCache.GetPhoto("sidebar_player_photo", (Sprite sprite) =>
                {
                    icon.sprite = sprite;
                });
            }
            else
            {
                // If the atlas returns no sprite, the previous icon stays.
                var sprite = (affiliatedCharacter == null ?
                    defaultIconSprite :
                    resourceManager.LoadSpriteFromAtlas(affiliatedCharacter.characterQuestSpritePath));

                if (sprite != null)
                {
                    icon.sprite = sprite;
                }
            }
        }

        void UpdateOnSecond(float ms)
        {
            UpdateOpenIcon();
        }

        void UpdateOpenIcon()
        {
            // Any exception, including a NullReferenceException when ticking before a model is
            // bound, is swallowed and the icon is left as it was.
            try
            {
                if (stateIcon == null)
                {
                    return;
                }

                if (this == null)
                {
                    return;
                }

                Sprite value = null;
                // Example: an accepted relationship quest whose wait timer is still running shows
                // the timer sprite, because the timer test comes first.
                if (viewModel.Quest.State == QuestStateEnum.Accepted && !viewModel.Quest.IsWaitTimerOver(timeProvider))
                {
                    value = timerOpenSprite;
                }
                else if (viewModel.Quest.config.type == QuestTypeEnum.Relationship)
                {
                    value = relationshipOpenSprite;
                }
                else if (viewModel.Quest.config.isGenderSpecific)
                {
                    value = romanceOpenSprite;
                }
                else
                {
                    value = standardOpenSprite;
                }

                // SetNativeSize runs only on a real change, since this method is called every
                // second.
                if (stateIcon.sprite != value)
                {
                    stateIcon.sprite = value;
                    stateIcon.SetNativeSize();
                }
            }
            catch { }
        }


        private void UpdateState()
        {
            if (viewModel.Locked)
            {
                SetSidebarState(SidebarState.Locked);
            }
            else
            {
                SetSidebarState(SidebarState.Available);
            }
        }

        /// <summary>
        /// Fills the item from plain SidebarItemData without a view model. It hides the new mark,
        /// lock and timer, then disables the animator after setting the Available trigger.
        /// </summary>
        public void SetData(SidebarItemData data)
        {
            icon.sprite = data.CharacterSprite;
            newQuestMark.gameObject.SetActive(false);
            animator.SetTrigger(SidebarState.Available.ToString());
            lockImage.enabled = false;
            timer.enabled = false;
            animator.enabled = false;
        }
    }
}
