/*
 * Opens and closes the decoration shop widget in step with the scene mode, and keeps the game UI
 * panel and camera inset aligned with it. Init subscribes to scene mode changes and Dispose
 * removes that subscription; Decoration mode shows the shop and every other mode hides it. While
 * the shop's show or hide animation plays, a late-tick Update copies the sliding panel's x
 * position into the game UI panel's right offset so both move together. When the show animation
 * ends, the camera's right inset is set to the panel's scaled width. Hiding resets the inset to
 * zero and removes the widget.
 */
using System;
using Hollywood.Configs;
using Hollywood.Views;
using Hollywood.Views.DecorationViews;
using Hollywood.Views.HeaderViews;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.PlayerImageViews
{
    public class PlayerImageShopMediator : IDisposable, Injectable
    {
        [Inject]
        private readonly IWidgetManager widgetManager;
        [Inject]
        private readonly IScenesManager scenesManager;
        [Inject]
        readonly ITimeProvider timeProvider;

        [Inject] ICameraManager cameraManager;

        [Inject]
        GameUIPanelView gameUIPanel;
        [Inject]
        private UICanvasView uiCanvas;
        [Inject]
        private GameCanvasView gameCanvas;
        RectTransform panelRectTransform;
        /// <summary>
        /// Set while a hide is in progress, so repeated hide requests are ignored until it
        /// finishes.
        /// </summary>
        bool hiding;
        private DecorationShopView shopWidget;
        AnimatedView shopWidgetAnimatedView;

        public void Init()
        {
            scenesManager.OnSceneModeChanged += OnSceneModeChangedHandler;
        }

        public void Dispose()
        {
            scenesManager.OnSceneModeChanged -= OnSceneModeChangedHandler;
        }

        public void ShowShopPanel()
        {
            ShowShopPanel(null, null);
        }

        public void ShowShopPanel(string itemType, PlayerImagePin pin)
        {
            var hudView = GameObject.FindObjectOfType<HudView>();
            hudView.RegisterFlyInPoints();
            hudView.ButtonsPanelVisible = false;
            // The widget is created once per opening; later calls only pass the new item type and
            // pin to the existing widget.
            if (shopWidget == null)
            {
                shopWidget = this.widgetManager.Show<DecorationShopView>(uiCanvas.transform);
                shopWidgetAnimatedView = shopWidget.GetComponentInChildren<AnimatedView>();
                if (shopWidgetAnimatedView != null)
                {
                    panelRectTransform = shopWidgetAnimatedView.transform as RectTransform;
                    timeProvider.OnLateTickUpdate += Update;
                    shopWidgetAnimatedView.playShowAnimation(true, () =>
                    {
                        // The inset converts the panel width to screen units: for example, a width
                        // of 600 with a canvas scale of 0.5 gives an inset of 300.
                        var width = panelRectTransform.sizeDelta.x;
                        var canvasScaleFactor = gameCanvas.GetComponent<Canvas>().transform.localScale.x;
                        cameraManager.rightInset = width * canvasScaleFactor;
                        timeProvider.OnLateTickUpdate -= Update;
                        FixUiPanelPosition();
                    });
                }
                // Closing from the widget's own button takes the same hide path as a scene mode
                // change.
                shopWidget.onButtonClose += () =>
                {
                    HideShopPanel();
                };
            }
            shopWidget.SetItemAndLocation(itemType, pin);
            FixUiPanelPosition();
        }

        public void HideShopPanel()
        {
            if (hiding)
            {
                return;
            }

            // Becomes true only when a widget exists, because without one there is nothing to
            // remove.
            hiding = shopWidget != null;
            var hudView = GameObject.FindObjectOfType<HudView>();
            hudView.ButtonsPanelVisible = true;
            if (shopWidget != null)
            {
                cameraManager.rightInset = 0;
                var shopWidgetAnimatedView = shopWidget.GetComponentInChildren<AnimatedView>();
                Action removeWidget = () =>
                {
                    widgetManager.Remove(shopWidget);
                    shopWidget = null;
                    cameraManager.rightInset = 0;
                    // Setting the right offset to zero returns the game UI panel to full width
                    // once the shop is gone.
                    var uiPanel = gameUIPanel.transform as RectTransform;
                    uiPanel.offsetMax = new Vector2(0, uiPanel.offsetMax.y);
                };

                if (shopWidgetAnimatedView != null)
                {
                    panelRectTransform = shopWidgetAnimatedView.transform as RectTransform;
                    timeProvider.OnLateTickUpdate += Update;
                    shopWidgetAnimatedView.playShowAnimation(false, () =>
                    {
                        timeProvider.OnLateTickUpdate -= Update;
                        removeWidget();
                        // By this point removeWidget has already cleared shopWidget, and hiding is
                        // still true. If the mode-change handler runs during this assignment, its
                        // HideShopPanel call returns at once. Hiding is cleared last.
                        scenesManager.CurrentSceneMode = SceneMode.Normal;
                        hiding = false;
                    });
                }
                else
                {
                    removeWidget();
                    hiding = false;
                }
            }
        }

        private void OnSceneModeChangedHandler(SceneMode sceneMode)
        {
            switch (sceneMode)
            {
                case SceneMode.Decoration:
                    ShowShopPanel();
                    break;
                case SceneMode.Normal:
                default:
                    HideShopPanel();
                    break;
            }
        }

        /// <summary>
        /// Stops listening once the game UI panel or the tracked panel is gone, so a destroyed
        /// panel is never read.
        /// </summary>
        void Update(float deltaTime)
        {
            if (gameUIPanel != null && panelRectTransform != null)
            {
                var uiPanel = gameUIPanel.transform as RectTransform;
                uiPanel.offsetMax = new Vector2(panelRectTransform.anchoredPosition.x, uiPanel.offsetMax.y);
            }
            else
            {
                timeProvider.OnLateTickUpdate -= Update;
            }
        }

        /// <summary>
        /// Moves the game UI panel's right edge 650 units inward unless its offset already reads
        /// 650. It does nothing until a panel with an AnimatedView has been tracked.
        /// </summary>
        private void FixUiPanelPosition()
        {
            if (gameUIPanel != null && panelRectTransform != null)
            {
                var uiPanel = gameUIPanel.transform as RectTransform;

                var max = uiPanel.offsetMax;
                if (max.x != 650)
                {
                    uiPanel.offsetMax = new Vector2(-650, uiPanel.offsetMax.y);
                }
            }
        }
    }
}
