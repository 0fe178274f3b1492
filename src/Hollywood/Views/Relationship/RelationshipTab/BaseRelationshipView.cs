/*
 * Shows relationship characters as a horizontal strip that snaps so one character sits centered,
 * with a row of quick-access buttons kept in step with it. Init has the subclass fill items and
 * build one view per item into itemTransforms, then creates one button per item. Start later
 * positions the strip on indexToShow and subscribes to scroll changes and drag events. Each scroll
 * change finds the item whose snap position is nearest the panel's current x and updates button
 * selection. Once dragging has stopped and horizontal speed is at most autosnapVelocity, it
 * animates the panel onto that item.
 */
using System.Collections;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Views.RomanceViews;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.Game.RelationshipSystem;
using System;
using FenbeVex.Controls.ListView;

namespace Hollywood.Views.Relationship.RelationshipTab
{
    public abstract class BaseRelationshipView : RomancePopupTab
    {
        [SerializeField]
        private RelationshipQuickAccessButton quickAccessTemplate;

        [SerializeField]
        protected Transform characterViewPanel;

        [SerializeField]
        private Transform quickAccessPanel;

        [SerializeField]
        private ScrollRectExtended scroll;

        [SerializeField]
        private float scrollTime = 0.5f;

        [SerializeField]
        private float scrollTimeFast = 0.2f;

        /// <summary>
        /// Largest absolute horizontal scroll velocity at which OnValueChangedHandler starts
        /// snapping to the nearest item.
        /// </summary>
        [SerializeField]
        private float autosnapVelocity = 100f;

        [Inject]
        protected IContainer container;

        /// <summary>
        /// Filled by the subclass in SetItems; it must be non-null once Init has called SetItems,
        /// because Init, Start and InitScroll all read its Count.
        /// </summary>
        protected IList<BaseRelationshipCharacterViewData> items;

        /// <summary>
        /// Built by RenderCharacters and index-aligned with items; GetItemPosition and
        /// GetTheMostVisibleItemIndex read item i's rect from entry i.
        /// </summary>
        protected RectTransform[] itemTransforms;

        /// <summary>
        /// Holds the SmoothScrollTo coroutine started by ScrollToItemIndex until
        /// StopScrollAnimation clears it; while it is set, automatic snapping is skipped.
        /// </summary>
        private Coroutine scrollCoroutine;

        private List<RelationshipQuickAccessButton> quickAccessButtons;

        private int currentItem;

        /// <summary>
        /// Last nearest index seen by OnValueChangedHandler, so buttons and SetCurrentItem are
        /// refreshed only when the nearest item changes.
        /// </summary>
        private int previousCurrentItem;

        private int indexToShow;

        public override void Init()
        {
            base.Init();
            var rt = this.As<RectTransform>();
            // Zero vertical offsets make the tab fill its parent's height while its horizontal
            // offsets stay as they were.
            rt.offsetMin = new Vector2(rt.offsetMin.x, 0);
            rt.offsetMax = new Vector2(rt.offsetMax.x, 0);

            SetItems();

            this.characterViewPanel.RemoveChildrenImmediate();
            this.quickAccessPanel.RemoveChildren();

            if (this.items.Count > 0)
            {
                this.RenderCharacters();
                this.CreateQuickAccessPanel();
            }

            // Infinite scrolling is set up only for three or more items; when the As lookup
            // returns null, the setup is skipped.
            if (this.items.Count > 2)
            {
                var infiniteScroll = this.scroll.As<UI_InfiniteScroll>();
                if (infiniteScroll != null)
                {
                    infiniteScroll.Init();
                }
            }

            this.SetCustomItems();
        }

        protected virtual void SetItems()
        {

        }

        protected virtual void SetCustomItems()
        {

        }

        /// <summary>
        /// Reads items, so Init must have run before this. The first positioning waits one frame,
        /// then jumps without animation to indexToShow.
        /// </summary>
        private void Start()
        {
            if (this.items.Count > 0)
            {
                StartCoroutine(this.DoInNextFrame(() =>
                {
                    this.ScrollToItemIndex(this.indexToShow);
                }));

                this.scroll.onValueChanged.AddListener(this.OnValueChangedHandler);
                this.scroll.OnUserDragging += this.OnUserDraggingHandler;
            }

            // InitScroll also waits a frame, then disables scrolling for a single item and makes a
            // two-item strip elastic; zero or three or more items leave the ScrollRect as
            // configured.
            CoroutineExecutor.StartCoroutine(InitScroll());
        }

        protected abstract void RenderCharacters();

        private IEnumerator InitScroll()
        {
            yield return null;
            if (this.items.Count == 1)        
                this.scroll.enabled = false;          
            if (this.items.Count == 2)
                this.scroll.movementType = ScrollRect.MovementType.Elastic;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // When items was empty, Start never added these handlers, and removing them has no
            // effect.
            this.scroll.onValueChanged.RemoveListener(this.OnValueChangedHandler);
            this.scroll.OnUserDragging -= this.OnUserDraggingHandler;
        }

        private void OnValueChangedHandler(Vector2 value)
        {
            var velocity = this.scroll.velocity;
            this.currentItem = this.GetTheMostVisibleItemIndex();

            // Buttons and SetCurrentItem update only when the nearest item differs from the last
            // one seen.
            if (this.previousCurrentItem != this.currentItem)
            {
                this.previousCurrentItem = this.currentItem;
                this.UpdateQuickAccessPanel(items);
                this.SetCurrentItem(this.currentItem);
            }

            // Snaps only when no scroll coroutine is stored, the user has let go and the speed is
            // at most autosnapVelocity; with a limit of 100, a velocity of 60 snaps, while 150
            // lets the inertia continue.
            if (this.scrollCoroutine == null && !this.scroll.UserDragging && Mathf.Abs(velocity.x) <= autosnapVelocity)
            {
                this.ScrollToItemIndex(this.currentItem, true, scrollTimeFast);
            }
        }

        protected virtual void SetCurrentItem(int currentItemIndex)
        {

        }

        /// <summary>
        /// A new drag stops any running snap, so the finger and the animation do not both move the
        /// panel.
        /// </summary>
        private void OnUserDraggingHandler(bool dragging)
        {
            if (dragging)
            {
                this.StopScrollAnimation();
            }
        }

        private void CreateQuickAccessPanel()
        {
            var buttons = new List<RelationshipQuickAccessButton>();
            var itemCount = this.items.Count;
            for (var itemIndex = 0; itemIndex < itemCount; itemIndex++)
            {
                // Copies the loop index so that each click handler captures its own value;
                // capturing itemIndex would give every button the final count.
                var currentItemIndex = itemIndex;
                var button = Instantiate(this.quickAccessTemplate, this.quickAccessPanel, false);
                button.OnClick += () => this.ScrollToItemIndex(currentItemIndex, true, scrollTime);
                buttons.Add(button);
            }

            this.quickAccessButtons = buttons;
            // Marks the button of currentItem as selected right away.
            this.UpdateQuickAccessPanel(this.items);
        }

        /// <summary>
        /// Expects quickAccessButtons to hold at least dataSource.Count buttons, matched by index.
        /// Each call reloads every icon and highlights only the currentItem button.
        /// </summary>
        private void UpdateQuickAccessPanel(IList<BaseRelationshipCharacterViewData> dataSource)
        {
            var dataCount = dataSource.Count;
            for (var itemIndex = 0; itemIndex < dataCount; itemIndex++)
            {
                var item = dataSource[itemIndex];
                var button = this.quickAccessButtons[itemIndex];
                var data = new QuickAccessData
                {
                    CharacterIcon = InjectableExtensions.Resolve<FenbeVex.ResourcesEngine.IResourceManager>().LoadSpriteFromAtlas(item.Config.characterQuestSpritePath),
                    Selected = itemIndex == this.currentItem
                };

                button.SetData(data);
            }
        }

        /// <summary>
        /// Picks the item whose snap target from GetItemPosition is closest to the panel's current
        /// x. For example, a panel x of -950 with targets 0, -1000 and -2000 gives distances 950,
        /// 50 and 1050, so the result is index 1. Distances are truncated to int, and a tie keeps
        /// the lower index.
        /// </summary>
        private int GetTheMostVisibleItemIndex()
        {
            var itemIndex = 0;

            var mask = this.scroll.As<RectTransform>().rect;
            var rt = this.characterViewPanel as RectTransform;
            var characterViewPosition = rt.anchoredPosition;
            var currentViewportPoint = characterViewPosition.x;
            var smallestDistance = -1;

            for (int i = 0; i < itemTransforms.Length; i++)
            {
                var currentTransformPos = this.GetItemPosition(i);

                var distance = (int)Mathf.Abs(currentTransformPos.x - currentViewportPoint);

                if (smallestDistance == -1 || smallestDistance > distance)
                {
                    smallestDistance = distance;
                    itemIndex = i;
                }
            }
            return itemIndex;
        }

        /// <summary>
        /// Returns the panel anchoredPosition that centers the item horizontally in the viewport,
        /// keeping the current y. For example, a 1000-wide viewport and a 600-wide item at
        /// offsetMin.x 1200 give a target of 500-300=200 and x = -(1200-200) = -1000, which leaves
        /// 200 units on each side if the panel's origin is at the viewport's left edge.
        /// </summary>
        private Vector2 GetItemPosition(int itemIndex)
        {
            var mask = this.scroll.As<RectTransform>().rect;
            var itemTransform = this.itemTransforms[itemIndex];
            var charactersPanel = this.characterViewPanel as RectTransform;

            var halfMaskWidth = mask.width / 2;
            var targetImagePosition = halfMaskWidth - itemTransform.rect.width / 2;

            var finalPosition = charactersPanel.anchoredPosition;
           finalPosition.x = -(itemTransform.offsetMin.x - targetImagePosition);

            return finalPosition;
        }

        private void ScrollToItemIndex(int itemIndex, bool animated = false, float scrollTime = 0.5f)
        {
            // Stopping both the running animation and the ScrollRect's inertia keeps either from
            // pushing the panel away from the new target.
            this.StopScrollAnimation();
            this.scroll.StopMovement();

            var destinationPosition = this.GetItemPosition(itemIndex);
            if (animated)
                this.scrollCoroutine = this.StartCoroutine(this.SmoothScrollTo(destinationPosition, scrollTime));
            else
            {
                var rt = this.characterViewPanel as RectTransform;
                rt.anchoredPosition = destinationPosition;
            }
        }

        private IEnumerator DoInNextFrame(Action action)
        {
            yield return null;
            action.Dispatch();
        }

        private void StopScrollAnimation()
        {
            if (this.scrollCoroutine != null)
            {
                this.StopCoroutine(this.scrollCoroutine);
                this.scrollCoroutine = null;
            }
        }

        /// <summary>
        /// Interpolates linearly on real time, so a paused Time.timeScale does not stall it. When
        /// scrollTime is zero or less, the loop never runs and the final assignment jumps straight
        /// to the target.
        /// </summary>
        private IEnumerator SmoothScrollTo(Vector2 targetPosition, float scrollTime)
        {
            var panelRectTransform = this.characterViewPanel as RectTransform;
            Vector2 startPosition = panelRectTransform.anchoredPosition;
            float startTime = Time.realtimeSinceStartup;
            float endTime = startTime + scrollTime;
            while (Time.realtimeSinceStartup < endTime)
            {

                float timePassed = Time.realtimeSinceStartup - startTime;
                var position = Vector2.Lerp(startPosition, targetPosition, timePassed / scrollTime);
                panelRectTransform.anchoredPosition = position;
                yield return null;
            }

            // Sets the exact target, since the last loop frame stops short of reaching the end of
            // the interpolation.
            panelRectTransform.anchoredPosition = targetPosition;
        }
    }

}
