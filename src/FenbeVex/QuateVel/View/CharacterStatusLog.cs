/*
 * Lists every configured character's translated name and current state as rows of text in a
 * vertical layout. UpdateStatus resolves the config and the user data model and, for each
 * character, calls CreateText, which builds a GameObject carrying a LayoutElement and a
 * StandardText and parents it under the layout.
 */
using FenbeVex;
using FenbeVex.Configs;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.UserSystem;
using Hollywood.Configs;
using Newtonsoft.Json.Linq;
using StandardText = FenbeVex.UI.StandardText;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace FenbeVex.QuateVel.View
{
	public class CharacterStatusLog : IoC.MCVS.View
	{
		[SerializeField] VerticalLayoutGroup layout;
		[SerializeField] Scrollbar scrollBar;

		/// <summary>
		/// Rows are only appended: each call adds another full set below any rows already there.
		/// </summary>
		public void UpdateStatus()
		{
			CharacterConfig[] characterConfigs = this.Resolve<Hollywood.Configs.Config>().Characters.characters;
			UserDataModel userData = this.Resolve<UserDataModel>();
			foreach (CharacterConfig character in characterConfigs)
			{
				CreateText("Character", character.characterName.Translate() + ": " + userData.GetCharacterState(character.id).state, layout.transform);
			}
		}

		StandardText CreateText(string name, string content, Transform parent)
		{
			var obj = new GameObject(name);
			var layout = obj.AddComponent<LayoutElement>();
			// A minimum height of 55 keeps each row at least that tall inside the
			// VerticalLayoutGroup.
			layout.minHeight = 55;

			var text = obj.AddComponent<StandardText>();
			text.text = content;
			text.fontSize = 30;
			text.color = Color.black;

			// Passing false keeps the new object's local position, rotation and scale instead of
			// adjusting them to preserve its world placement.
			obj.transform.SetParent(parent, false);

			return text;
		}
	}
}
