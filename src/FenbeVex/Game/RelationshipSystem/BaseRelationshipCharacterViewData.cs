/*
 * Plain data holders for character views: the base type carries a character's name, description,
 * sprite and config, and the derived type adds a level, three progress values, a cap flag and a
 * sequence of next-level reward widget data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Configs;
using UnityEngine.UI;
using FenbeVex.Enums;
using TMPro;
using Hollywood.Views.Rewards;

namespace FenbeVex.Game.RelationshipSystem
{
	public class BaseRelationshipCharacterViewData
	{
		public string characterName;
        public string characterDescription;
        public Sprite characterSprite;
        public CharacterConfig Config;
	}

    public class RelationshipCharacterViewData : BaseRelationshipCharacterViewData
    {
        public int Level;
        public int CurrentProgress;
        public int NextLevelProgress;
        public int PreviousLevelProgress;
        public bool IsLevelCapReached;
        public IEnumerable<RewardWidgetData> nextLevelRewards;
    }
}
