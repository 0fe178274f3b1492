/*
 * Lays out a list of reward widgets under a panel. It remembers which resource config each widget
 * came from, so the rewards can be animated later. AddReward fills in a sprite and translated name
 * from the config, formats the value, gets a widget from the widget manager and records it. It
 * refuses once MaxItems entries exist. Reset removes all widgets in play mode, and editor
 * refreshes add two sample widgets. Subclasses change the formatting by overriding
 * CreateRewardFactory and AddEditorRewards.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using Hollywood.Views.VisualEffects;
using UnityEngine;

namespace Hollywood.Views.Rewards
{
    public class RewardsWidget : UIView, IRewardsWidget
    {
        [SerializeField] private Transform rewardsWidgetPanel;
        [SerializeField] private RewardWidget rewardWidgetTemplate;

        public RewardsWidget()
        {
            // Default cap of 99 entries; AddReward returns null at or past it.
            MaxItems = 99;
        }

        protected Transform panel
        {
            // Falls back to this widget's own transform when no separate panel is assigned.
            get { return rewardsWidgetPanel != null ? rewardsWidgetPanel : transform; }
        }


        [Inject] private IWidgetManager widgetManager;
        [Inject] private IVisualEffectsMediator visualEffectsMediator;
        [Inject] private IResourceUtils resUtils;

        /// <summary>
        /// Config and widget pairs in the order added. Only the int AddReward overload adds here,
        /// so widgets from the string overload are not counted or animated.
        /// </summary>
        private readonly IList<KeyValuePair<GameResourceConfig, RewardWidget>> rewards = new List<KeyValuePair<GameResourceConfig, RewardWidget>>();

        public uint MaxItems { get; set; }

        public int RewardsCount => rewards.Count;

        public override void Init()
        {
            base.Init();
            this.InjectMono();
        }

        public void Reset()
        {
            // Does nothing outside play mode, so editor refreshes leave existing children in
            // place.
            if (UnityEngine.Application.isPlaying)
            {
                panel.RemoveChildren();
                rewards.Clear();
            }
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            Reset();
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.EditorUpdateWidgets();

            AddEditorRewards();
        }

        public RewardWidget AddReward(int standardValue, GameResourceConfig config, Sprite sprite = null, string message = "", bool hideMessage = false)
        {
            // Injection happens in Init, so a call made before Awake still has resUtils and
            // widgetManager available.
            if (!Inited)
            {
                Init();
            }

            if (rewards.Count >= MaxItems)
            {
                return null;
            }

            if (sprite == null && config != null)
            {
                sprite = config.sprite;
            }

            // hideMessage only stops the default name; a message passed in explicitly is still
            // shown.
            if (string.IsNullOrEmpty(message) && config != null && !hideMessage)
            {
                message = config.resourceName.Translate();
            }

            var widget = CreateRewardFactory(standardValue, sprite, message, hideMessage, resUtils.IsCapReached(config));
            rewards.Add(new KeyValuePair<GameResourceConfig, RewardWidget>(config, widget));
            return widget;
        }

        public RewardWidget AddReward(string standardValue, Sprite sprite, string message)
        {
            RewardWidget widget = ResolveRewardWidget();

            widget.SetData(standardValue, sprite, RewardWidget.LockState.Unlock, message);

            return widget;
        }

        protected virtual RewardWidget CreateRewardFactory(int standardValue, Sprite sprite, string message = "", bool hideMessage = false, bool capReached = false)
        {
            RewardWidget widget = ResolveRewardWidget();

            // Example: 25 gives "+25", -5 gives "-5" and 0 gives "+0". -1 is a sentinel for no
            // value; it leaves an empty string that hides the value text. A reached cap replaces
            // all of these with "Max".
            string standardString = string.Empty;
            string percentageString = string.Empty;
            if (standardValue != -1)
            {
                standardString = standardValue < 0 ? "-" : "+";
                percentageString = standardString + Mathf.Abs(standardValue);
            }
            else
            {
                percentageString = string.Empty;
            }

            if (capReached)
            {
                percentageString = "Max";
            }

            widget.SetData(percentageString, sprite, RewardWidget.LockState.None, message);

            return widget;
        }

        public void AnimateResourceReward()
        {
            foreach (var rewardConfig in rewards)
            {
                // Entries showing Max, zero or a negative value are skipped. For example, "-10" or
                // "Max" plays nothing, while "+25" animates from the widget's image position.
                if (rewardConfig.Value.GetResourceValue() <= 0)
                {
                    continue;
                }

                visualEffectsMediator.AnimateResourceReward(rewardConfig.Key, rewardConfig.Value.ImagePosition);
            }
        }

        protected void Awake()
        {
            // Init may already have run from an early AddReward call, so it is not repeated here.
            if (Inited)
            {
                return;
            }

            Init();
        }

        protected RewardWidget ResolveRewardWidget()
        {
            if (rewardWidgetTemplate != null)
            {
                // With a template the manager is given that template; otherwise it gets only the
                // type. Both are parented to the panel.
                return widgetManager.Show<RewardWidget>(rewardWidgetTemplate, panel);
            }
            else
            {
                return widgetManager.Show<RewardWidget>(panel);
            }
        }

        protected virtual void AddEditorRewards()
        {
            // Two sample rows for the editor preview, labelled "10" without a template and "-10"
            // with one.
            for (int i = 0; i < 2; i++)
            {
                if (rewardWidgetTemplate == null)
                {
                    RewardWidget rewardWidget = widgetManager.Show<RewardWidget>(panel);

                    rewardWidget.SetData("10", null, RewardWidget.LockState.None);
                }
                else
                {
                    RewardWidget rewardWidget = widgetManager.Show<RewardWidget>(rewardWidgetTemplate, panel);

                    rewardWidget.SetData("-10", null, RewardWidget.LockState.None);
                }
            }
        }
    }
}
