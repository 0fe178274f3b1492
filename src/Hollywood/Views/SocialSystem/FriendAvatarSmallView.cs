/*
 * UI view whose only member is a LoadableImage field named Image, which other code reads or
 * assigns directly.
 */
using Hollywood.Configs;
using Hollywood.Models;
using Hollywood.Views.CoopQuestViews.FriendsList;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.RewadsSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.SocialSystem
{
    public class FriendAvatarSmallView : UIView
    {
        /// <summary>
        /// Being public and marked SerializeField, it can be set in the Unity inspector and also
        /// reached from other scripts.
        /// </summary>
        [SerializeField]
        public LoadableImage Image;
    }
}
