/*
 * Holds the serializable definition of one character or scene object: name, gender, relationship
 * resources, flags, default clothing and level-up rewards. Fields marked JsonIgnore, such as
 * prefab names and sprite paths, are left out of JSON. IsReference makes Newtonsoft.Json write a
 * shared config once and refer back to it elsewhere.
 */
using FenbeVex.Characters;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Game.Clothes;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.RelationshipSystem;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Configs;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.Configs
{
	[JsonObject(IsReference = true)]
	public class CharacterConfig : LanveTor
	{
		/// <summary>
		/// Returns name, which this class does not declare. CharacterCollectionConfig indexes
		/// characters by it, and CharacterAnimationView matches events on it.
		/// </summary>
		public string id => name;
		
		public string characterName;
		public CharacterGender gender;

		[JsonIgnore]
		public string description;

		[JsonIgnore]
		public string characterPrefabName;
		
		[JsonIgnore]
		public string characterSecondPrefabName;
		
		[HideInInspector][JsonIgnore] 
		public string characterQuestPhoneSpritePath;
		[HideInInspector][JsonIgnore] 
		public string characterHappySpritePath;
		[HideInInspector][JsonIgnore] 
		public string characterRelationshipSpritePath;
		[JsonIgnore][HideInInspector] 
		public string characterQuestSpritePath;
		[HideInInspector][JsonIgnore] 
		public string characterRelationshipIconPath;
		[HideInInspector][JsonIgnore] 
		public string relationshipGenericIconPath;
		
		/// <summary>
		/// CharacterCollectionConfig requires both of these for any character that is neither a
		/// friend nor tied to a specific romantic interest.
		/// </summary>
		public GameResourceConfig relationShipPoints;
		public GameResourceConfig relationShipLevel;

		public bool isObject;
		public bool isFriend;
		public bool isEnabledAtStart;
		
		public bool isPlayer;
		public bool locked;

		[Tooltip("If its an object and has to be in this specific state. Otherwise it uses the second prefab.")]
		public QuestStateEnum objectQuestState;
		
		[Tooltip("turns on override sorting behaviour for scene object or character. turn it on, to take the sorting layer from the prefab")]
		public bool renderOnTop;

		[JsonIgnore]
		public ClothesConfig[] DefaultClothes;
		[JsonIgnore]
		public ColorConfig[] DefaultColors;
		public ClothesSlot MandatorySlots;

		public RelationshipLevelUpReward[] relationshipLevelUpReward;

		[Tooltip("defines the position in the relationship view. 1 means first position and so on. 0 means hidden.")]
		public int relationshipViewOrder;

		public RomanticInterest romanticInterest = RomanticInterest.None;
		/// <summary>
		/// Also true for Romance; only the more specific interests are indexed by
		/// CharacterCollectionConfig.
		/// </summary>
		public bool IsRomanceCharacter => romanticInterest != RomanticInterest.None;
		public bool IsNewRomanceCharacter => romanticInterest == RomanticInterest.Romance;
	}
}
