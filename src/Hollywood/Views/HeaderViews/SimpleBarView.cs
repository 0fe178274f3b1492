/*
 * A base header widget that shows the player's amount of one resource, resEnum, which subclasses
 * set. Init subscribes to GameResourceEvent. An UpdateView event whose config id equals resEnum
 * makes InitValues read the value again through resUtils, and SetValue writes it to the label. A
 * click dispatches clickAction when the store is already open; otherwise it closes all popups and
 * opens the store. As a visual-effects receiver it reports flyToRef's position as the effect end
 * point, and when an effect completes it spawns a particle prefab there for two seconds.
 */
using Hollywood.Configs;
using Hollywood.Views.VisualEffects;
using FenbeVex;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Hollywood.Views;

namespace Hollywood.Views.HeaderViews
{
    public class SimpleBarView : UIView, IVisualEffectsReciever
    {
        [SerializeField]
        protected StandardText text;

        [SerializeField]
        protected Button tooltipTrigger;

        /// <summary>
        /// The particle prefab that Explode spawns at flyToRef.
        /// </summary>
        [SerializeField]
        GameObject animationPrefab;

        [Inject]
        IGameResourceModel resourceModel;
        
        [Inject]
        IResourceUtils resUtils;

        [Inject]
        IEventManager eventManager;
        
        [Inject]
        IWidgetManager widgetManager;

        [Inject]
        GlobalViewModel globalViewModel;
        
        [Inject]
        PopUpManager popupManager;

        [Inject]
        ViewUtil viewUtil;

        [Inject]
        Config config;

        /// <summary>
        /// Must be assigned, because VisualEffecEndPoint and TriggerOnVisulaEffectComplete read its
        /// transform without a null check.
        /// </summary>
        public GameObject flyToRef;

        /// <summary>
        /// Subclasses set this in Init; until then it holds the enum's default value.
        /// </summary>
        protected GameResourceEnum resEnum;

        /// <summary>
        /// The last value passed to SetValue; the label always shows this number.
        /// </summary>
        protected int currentValue;
        
        /// <summary>
        /// Invoked only when a click arrives while the store is already open.
        /// </summary>
        public Action clickAction;

        public int GetCurrentValue { get { return currentValue; } }

        public override void Init()
        {
            base.Init();
            // Without an event manager the subscription is skipped, and the bar then updates only
            // through explicit InitValues calls.
            if (eventManager != null)
            {
                eventManager.AddListener<GameResourceEvent>(HandleGameResourceEvent);
            }

            if (button != null)
            {
                // A lambda cannot be removed by reference, which is why OnDestroy clears every
                // listener on this button.
                button.onClick.AddListener(() =>
                {
                    OnClick();
                });
            }

            // Calls the virtual handler, which does nothing here; subclasses supply the tooltip.
            tooltipTrigger.onClick.AddListener(HandleTooltipTriggerClicked);
        }

        public virtual void InitValues()
        {
            // The value is read fresh from resource utils rather than taken from the event
            // payload.
            int value = resUtils.GetValue(resEnum);

            SetValue(value);
        }

        public bool ActivateButton
        {
            set
            {
                if (button != null)
                {
                    button.gameObject.SetActive(value);
                }
            }
        }

        public void ShowTooltipView(string header, string msg, string resourceName, Sprite sprite, IEnumerable<Hollywood.Views.Rewards.RewardWidgetData> rewards = null)
        {
            // The tooltip is created under the ancestor four levels up. The bar must therefore sit
            // at least that deep, or a null parent will throw.
            var view = widgetManager.Show<Hollywood.Views.UI.TooltipView>(transform.parent.parent.parent.parent);
            view.SetData(header, msg, resourceName, sprite, rewards);
            view.SetPosition(transform.position, FenbeVex.Core.UI.AbstractTooltipView.Aligment.BOTTOM);
        }

        protected virtual void HandleTooltipTriggerClicked()
        {
        }

        /// <summary>
        /// Overrides should call base so that currentValue and the label stay in step.
        /// </summary>
        protected virtual void SetValue(int value)
        {
            this.currentValue = value;

            UpdateText();
        }

        void UpdateText()
        {
            text.text = currentValue.ToString();
        }

        public override void OnClick()
        {
            base.OnClick();
            if (button != null)
            {
                // When the store is open, a click is handed to clickAction instead of reopening
                // the store.
                if (globalViewModel.StoreIsOpen)
                {
                    if (clickAction != null)
                    {
                        clickAction.Dispatch();
                    }
                }
                else
                {
                    // HideAll runs before the store popup is shown, so the store opens on an empty
                    // popup stack.
                    popupManager.HideAll();
                    viewUtil.ShowStorePopup();
                }
            }
        }

        private void HandleGameResourceEvent(GameResourceEvent e)
        {
            switch (e.type)
            {
                case GameResourceEvent.GameResourceEventType.UpdateView:
                    // Example: a Cash bar ignores an UpdateView event for Diamonds; events with a
                    // null config are ignored too.
                    if (e.config != null && e.config.id == (int)resEnum)
                    {

                        InitValues();
                    }

                    break;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (eventManager != null)
            {
                eventManager.RemoveListener<GameResourceEvent>(HandleGameResourceEvent);
            }

            if (button != null)
            {
                // Clears the Init lambda along with any other listeners on the button.
                button.onClick.RemoveAllListeners();
            }
            if (tooltipTrigger != null)
            {
                tooltipTrigger.onClick.RemoveListener(HandleTooltipTriggerClicked);
            }
        }

        public void TriggerOnVisulaEffectComplete()
        {
            // The coroutine runs on CoroutineExecutor rather than on this view, so the Destroyed
            // check is what stops a new effect from starting after destruction.
            if (!Destroyed)
                CoroutineExecutor.StartCoroutine(Explode(animationPrefab, flyToRef.transform, flyToRef.transform.position));
        }

        public Vector3 VisualEffecEndPoint
        {
            get { return flyToRef.transform.position; }
        }

        IEnumerator Explode(GameObject prefab, Transform parent, Vector3 position)
        {
            if (config != null)
            {
                // Spawned at flyToRef's world position and parented to it.
                var go = GameObject.Instantiate(prefab, position, Quaternion.identity, parent);
                // The prefab needs a ParticleSystem on its root object; otherwise particle is
                // null.
                var particle = go.GetComponent<ParticleSystem>();

                particle.Play();

                // The instance lives a fixed two seconds, whatever the length of the particle
                // effect.
                yield return new WaitForSeconds(2);

                GameObject.Destroy(go);
            }
        }
    }
}
