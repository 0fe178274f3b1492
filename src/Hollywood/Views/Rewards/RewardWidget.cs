/*
 * Displays one reward as an icon, a value and an optional message, and provides FoldRewards to
 * merge reward lists before display. Every SetData overload funnels into the four-argument one.
 * That overload hides empty values, disables empty messages and replaces the icon only when a
 * sprite is given. GetResourceValue reads the displayed value back as a number, which
 * RewardsWidget uses to decide which rewards to animate.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Enums;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Rewards
{
    /// <summary>
    /// Plain data for one reward entry. FoldRewards builds summary entries that carry message keys
    /// and an icon but no ResourceValue.
    /// </summary>
    public class RewardWidgetData
    {
        public string ResourceValue;
        public Sprite Icon;
        public string Message;
        public string MessageRelationshipView;
        public GameResourceEnum ResourceType;
    }

    public static class RewardWidgetDataExtension
    {
        /// <summary>
        /// Each Furniture or Clothes type collapses into one summary entry using the first entry's
        /// icon. Every other reward passes through unchanged, repeats included, in the original
        /// order. Example: Coins, Furniture, Furniture, Clothes, Coins gives Coins, Furniture
        /// summary, Clothes summary, Coins.
        /// </summary>
        public static IEnumerable<RewardWidgetData> FoldRewards(this IEnumerable<RewardWidgetData> rewards)
        {
            var results = new List<RewardWidgetData>();
            var seen = new HashSet<GameResourceEnum>();
            
            foreach (var reward in rewards)
            {
                // Only Furniture and Clothes are ever added to seen, so this skips just their
                // repeats.
                if (seen.Contains(reward.ResourceType))
                {
                    continue;
                }
                
                switch (reward.ResourceType)
                {
                    case GameResourceEnum.Furniture:
                        results.Add(new RewardWidgetData
                        {
                            Message = "unlocked.newfurniture",
                            MessageRelationshipView = "unlocks.newfurniture",
                            Icon = reward.Icon,
                            ResourceType = reward.ResourceType
                        });
                        seen.Add(reward.ResourceType);
                        break;
                    case GameResourceEnum.Clothes:
                        results.Add(new RewardWidgetData
                        {
                            Message = "unlocked.newclothes",
                            MessageRelationshipView = "unlocks.newclothes",
                            Icon = reward.Icon,
                            ResourceType = reward.ResourceType
                        });
                        seen.Add(reward.ResourceType);
                        break;
                    default:
                        results.Add(reward);
                        break;
                }
            }
            
            return results;
        }
    }

    public class RewardWidget : UIView
    {
        [SerializeField] private StandardText valueText;
        [SerializeField] private StandardText messageText;
        [SerializeField] private Image image;

        [SerializeField] private Sprite furnitureIcon;

        public enum IconType
        {
            Default,
            Furniture,
        }

        public enum LockState
        {
            None,
            Lock,
            Unlock
        }

        public RewardWidget()
        {
        }

        /// <summary>
        /// Uses Message, not MessageRelationshipView. It passes ResourceValue, which is null for
        /// summary entries and so hides the value text.
        /// </summary>
        public void SetData(RewardWidgetData data)
        {
            if (data == null) return;
            SetData(data.ResourceValue, data.Icon, LockState.None, data.Message);
        }

        /// <summary>
        /// The message string goes into the value slot and the message slot gets empty, so the text
        /// appears in valueText and messageText is disabled. Default yields a null sprite, which
        /// leaves the current image untouched.
        /// </summary>
        public void SetData(string message, IconType iconType, LockState lockState)
        {
            Sprite sprite = null;
            switch (iconType)
            {
                case IconType.Furniture:
                    sprite = furnitureIcon;
                    break;
                case IconType.Default:
                default:
                    sprite = null;
                    break;
            }

            SetData(message, sprite, lockState, string.Empty);
        }

        /// <summary>
        /// An empty value hides the value text. An empty message disables the message text, and
        /// a non-empty message enables it again.
        /// </summary>
        public void SetData(string resourceValue, Sprite resourceSprite, LockState lockState, string message = "")
        {
            if (valueText != null)
            {
                valueText.text = resourceValue;
            }

            if (valueText != null)
            {
                valueText.gameObject.SetActive(!string.IsNullOrEmpty(resourceValue));
            }

            if (messageText != null)
            {
                if (string.IsNullOrEmpty(message))
                {
                    messageText.enabled = false;
                }
                else
                {
                    messageText.enabled = true;
                    messageText.TextKey = message;
                }
            }

            // Without a sprite the image keeps whatever sprite it had. With one, SetNativeSize
            // resizes the image to the sprite's own pixel size.
            if (resourceSprite != null)
            {
                image.sprite = resourceSprite;
                image.SetNativeSize();
            }

            switch (lockState)
            {
                case LockState.None:
                    break;
                case LockState.Lock:
                    break;
                case LockState.Unlock:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the text directly rather than as a localisation key, unlike SetData.
        /// </summary>
        public string Message
        {
            set { messageText.text = value; }
        }

        public Color MessageColor
        {
            set { messageText.color = value; }
        }

        public Color ValueColor
        {
            set { valueText.color = value; }
        }

        public Vector3 ImagePosition => image == null ? Vector3.zero : image.transform.position;

        /// <summary>
        /// Parses the shown value: "+25" gives 25 and "-10" gives -10. A missing valueText or the
        /// cap label "Max" gives 0.
        /// </summary>
        public int GetResourceValue()
        {
            if (valueText == null)
            {
                return 0;
            }

            if (valueText.text == "Max")
            {
                return 0;
            }

            return Convert.ToInt32(valueText.text);
        }

        public Transform ImageTransform => image.transform;
    }
}
