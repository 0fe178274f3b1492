/*
 * Defines two parallel dialog node classes that share the same rectangle, text key, link lists and
 * Init defaults. DialogBaseMerged stands alone and carries a single resource with a negative
 * amount. DialogBase derives from LanveTor, implements ILocalizedText, and carries
 * required-resource transactions, display conditions and a numbered option enum. In both classes,
 * position and size changes go through setters that clamp the rectangle's origin to non-negative
 * coordinates. Subclasses call base.Init and then overwrite its values with their own.
 */
using FenbeVex.Configs;
using FenbeVex.Core.Utilities;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.UI;
using FenbeVex.DataStructures;
using System;
using System.Text.RegularExpressions;
using FenbeVex.Game.QuestEngine;
using FenbeVex.Localization;
using System.Linq;
using Random = UnityEngine.Random;
using Newtonsoft.Json;

namespace FenbeVex.DialogEngine.Scripts.Nodes
{
    /// <summary>
    /// Fields marked JsonIgnore are skipped by Newtonsoft.Json. The private textKey reaches JSON
    /// only through the public TextKey property, so a key read from JSON passes through the same
    /// setter.
    /// </summary>
    [System.Serializable]
    public class DialogBaseMerged
    {
        [SerializeField] public Rect dialogRect;
        [SerializeField, HideInInspector] string textKey;
        public string TextKey
        {
            get
            {
                return textKey;
            }

            set
            {
                // Removes every substring that matches the AllowedKeyCharacters pattern before
                // storing the key. A null value makes Regex.Replace throw.
                textKey = Regex.Replace(value, Property<string, string>.AllowedKeyCharacters, string.Empty);
            }
        }

        [JsonIgnore] public AudioClip musicClip;
        [JsonIgnore] public List<GameResourceConfig> clueReferences;
        public CharacterConfig character;
        /// <summary>
        /// Links to neighbouring nodes in each direction. They are excluded from JSON, so a
        /// deserialized node starts with both lists empty from the constructor.
        /// </summary>
        [JsonIgnore] public List<DialogBase> outputs = new List<DialogBase>();
        [JsonIgnore] public List<DialogBase> inputs = new List<DialogBase>();
        [JsonIgnore] public Conversation paretConversation;
        public LocationTransitionConfig locationTransition;
        [JsonIgnore] public PopupView customPopUp;
        [JsonIgnore] public PropertyValue[] customPopUpValues;
        [JsonIgnore] public string popupTag;
        public GameResourceConfig resource;
        /// <summary>
        /// The inspector range only allows negative values here. Values assigned from code or JSON
        /// are not limited by the attribute.
        /// </summary>
        [Range(int.MinValue, -1)] public int resourceAmount;
        public List<GameResourceTransaction> gameResourceRewards;
        public DialogType dialogType;
        public enum DialogOptionType { None=0, AcceptQuest =1, TurnDownQuest=3, TurnDownQuestForever=4, Finish=5 }
        public DialogOptionType dialogOptionType;
        public DialogTypeEnum type;
        public Color dialogColor = Color.black;

        public DialogBaseMerged()
        {
            outputs = new List<DialogBase>();
            inputs = new List<DialogBase>();
        }

        /// <summary>
        /// Setting a position clamps negative coordinates to zero; for example, (-20, 35) is stored
        /// as (0, 35).
        /// </summary>
        public Vector2 DialogPosition
        {
            get { return dialogRect.position; }
            set
            {
                dialogRect.position = value;
                ValidatePosition();
            }
        }

        /// <summary>
        /// Changing the size also re-runs the clamp, but only the origin is ever adjusted.
        /// </summary>
        public Vector2 DialogSize
        {
            get { return dialogRect.size; }
            set
            {
                dialogRect.size = value;
                ValidatePosition();
            }
        }

        /// <summary>
        /// Unity's Rect.Contains includes the minimum edges and excludes the maximum ones. With the
        /// default rect (10,10,150,65), the point (10,10) is inside and (160,40) is not.
        /// </summary>
        public bool DialogIsAtPosition(Vector2 mousePos)
        {
            return dialogRect.Contains(mousePos);
        }

        /// <summary>
        /// Each axis is clamped on its own, so a rect at (-5, -3) moves to (0, 0) and keeps its
        /// size.
        /// </summary>
        void ValidatePosition()
        {
            if (dialogRect.position.x < 0 || dialogRect.position.y < 0)
            {
                dialogRect.position = new Vector2(Math.Max(dialogRect.position.x, 0), Math.Max(dialogRect.position.y, 0));
            }
        }

        /// <summary>
        /// Sets the defaults for a fresh node: type Dialog and a 150x65 box at (10,10). Overrides
        /// call this first and then replace the values.
        /// </summary>
        public virtual void Init()
        {
            dialogType = DialogType.Dialog;
            dialogRect = new Rect(10, 10, 150, 65);
        }
    }

    /// <summary>
    /// Repeats the DialogBaseMerged layout and position rules. It adds required resource
    /// transactions, resourceConditionsToShow and dialogOptionTypeNumber, and it is the type held
    /// in both merged and unmerged link lists.
    /// </summary>
    [Serializable]
    public class DialogBase : LanveTor, ILocalizedText
    {
        [SerializeField] public Rect dialogRect;
        [SerializeField, HideInInspector] string textKey;
        public string TextKey
        {
            get
            {
                return textKey;
            }

            set
            {
                textKey = Regex.Replace(value, Property<string, string>.AllowedKeyCharacters, string.Empty);
            }
        }

        [JsonIgnore] public AudioClip musicClip;
        [JsonIgnore] public List<GameResourceConfig> clueReferences;
        public CharacterConfig character;
        [JsonIgnore] public List<DialogBase> outputs = new List<DialogBase>();
        [JsonIgnore] public List<DialogBase> inputs = new List<DialogBase>();
        [JsonIgnore] public Conversation paretConversation;
        public LocationTransitionConfig locationTransition;
        [JsonIgnore] public PopupView customPopUp;
        [JsonIgnore] public PropertyValue[] customPopUpValues;
        [JsonIgnore] public string popupTag;
        /// <summary>
        /// resourceConditionsToShow stays out of JSON, while both transaction lists are written.
        /// </summary>
        [JsonIgnore] public GameResourceCondition[] resourceConditionsToShow;
        public List<GameResourceTransaction> gameResourcesRequired;
        public List<GameResourceTransaction> gameResourceRewards;
        public DialogType dialogType;
        public enum DialogOptionType { None=0, AcceptQuest =1, TurnDownQuest=3, TurnDownQuestForever=4, Finish=5 }
        public DialogOptionType dialogOptionType;
        public DialogTypeEnum type;
        public Color dialogColor = Color.black;

        public enum DialogOptionTypeNumber { Zero, One, Two, Three, Four, Five }
        public DialogOptionTypeNumber dialogOptionTypeNumber;

        public DialogBase()
        {
            outputs = new List<DialogBase>();
            inputs = new List<DialogBase>();
        }

        /// <summary>
        /// Uses the same clamp as above, so a position of (-20, 35) becomes (0, 35).
        /// </summary>
        public Vector2 DialogPosition
        {
            get { return dialogRect.position; }
            set
            {
                dialogRect.position = value;
                ValidatePosition();
            }
        }

        public Vector2 DialogSize
        {
            get { return dialogRect.size; }
            set
            {
                dialogRect.size = value;
                ValidatePosition();
            }
        }

        public bool DialogIsAtPosition(Vector2 mousePos)
        {
            return dialogRect.Contains(mousePos);
        }

        void ValidatePosition()
        {
            if (dialogRect.position.x < 0 || dialogRect.position.y < 0)
            {
                dialogRect.position = new Vector2(Math.Max(dialogRect.position.x, 0), Math.Max(dialogRect.position.y, 0));
            }
        }

        public virtual void Init()
        {
            dialogType = DialogType.Dialog;
            dialogRect = new Rect(10, 10, 150, 65);
        }
    }
}
