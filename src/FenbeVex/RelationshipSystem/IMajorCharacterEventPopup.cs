/*
 * Declares a popup for a major character event, set from a sprite, a name, a state and a message.
 */
using FenbeVex.Core.UI;
using FenbeVex.Game.Characters;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RelationshipSystem
{
	public interface IMajorCharacterEventPopup : IPopUpView, IMonoBehaviour
	{
		void SetData(Sprite sprite, string nameText, CharacterState state, string message);
	}
}
