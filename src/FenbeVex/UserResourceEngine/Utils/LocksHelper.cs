/*
 * Turns purchase requirements into lock descriptions for the ones the player has not yet met,
 * found by comparing the current value from resUtils with the required value. Each description
 * holds a requirement type, an icon and the required amount. For relationship-level requirements
 * the icon comes from the related character's quest sprite; otherwise it comes from the resource
 * config. The file also declares the LockDescription data holder.
 */
using System.Collections.Generic;
using System.Linq;

using Hollywood.Configs;
using Hollywood.Models;

using FenbeVex.Configs;
using FenbeVex.IoC;
using static FenbeVex.LocationSystem.LocationSystemUtils;
using FenbeVex.ResourcesEngine;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Configs;

using UnityEngine;

namespace FenbeVex.UserResourceEngine.Utils
{
    using FenbeVex.Utilities;

    public class LocksHelper:Injectable, ILockHelper {
		private readonly Config config;
		private readonly IResourceUtils resUtils;

		[Inject]
		IResourceManager resourceManager;

		/// <summary>
		/// This constructor resolves the config and resUtils.
		/// </summary>
		public LocksHelper() {
			// resourceManager is filled by injection, not here, and it is needed to load
			// relationship icons.
			config = this.Resolve<Config>();
			resUtils = this.Resolve<IResourceUtils>();
		}

		public LocksHelper(GlobalModel globalModel, Config config, IResourceUtils resUtils) {
			this.config = config;
			this.resUtils = resUtils;
		}

		public IEnumerable<LockDescription> GetLockConditions(IList<PurchaseItemRequirement> requirements) {
			// The comparison is strict, so having exactly the required amount counts as met. For
			// example, holding 5 against a requirement of 5 adds no lock.
			var notFilledRequirements = requirements.FindAll(x => resUtils.GetValue(x.config) < x.value).ToList();
			var n = notFilledRequirements.Count;
			if (n == 0) {
				// The result is null rather than an empty list when every requirement is met, so
				// callers must check for null.
				return null;
			}
			var res = new List<LockDescription>();
			for (var i = 0; i < n; i++) {
				res.Add(GetLockDescription(notFilledRequirements[i]));

			}
			return res;
		}

		LockDescription GetLockDescription(PurchaseItemRequirement resourceCondition) {
			Sprite iconFromResource = null;
			if (resourceCondition.config.type == GameResourceType.RelationshipLevel) {
				CharacterConfig relationshipCharacter = config.Characters.GetCharacterByRelationshipResource(resourceCondition.config);
				iconFromResource = resourceManager.LoadSpriteFromAtlas(relationshipCharacter.characterQuestSpritePath);
			}

			Sprite icon = resourceCondition.config.sprite;
			// Relationship requirements are detected by resource type. Any other requirement is
			// mapped from its resource id.
			var requirementType = resourceCondition.config.type == GameResourceType.RelationshipLevel ? LocationRequirements.RequirementType.RelationshipLevel : ToRequirementType(resourceCondition.config.id);
			return new LockDescription {
				RequirementType = requirementType,
				Icon = iconFromResource ?? icon,
				Amount = resourceCondition.value
			};
		}

		/// <summary>
		/// Maps three fixed resource ids to requirement types. Every other id gives Unknown.
		/// </summary>
		static LocationRequirements.RequirementType ToRequirementType(int resourceId) {
			switch (resourceId) {
				case 8:
					return LocationRequirements.RequirementType.ReputationLevel;
					case 100:
						return LocationRequirements.RequirementType.StatusPoints;
						case 7:
							return LocationRequirements.RequirementType.RelationshipLevel;
				default:
					return LocationRequirements.RequirementType.Unknown;
			}
		}
	}

	public class LockDescription {
		public Sprite Icon;
		public LocationRequirements.RequirementType RequirementType;
		public int Amount;
	}
}
