using FenbeVex.Configs;
using FenbeVex.DialogEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.Localization;
using NodeCanvas.Framework;
using System;
using System.Collections.Generic;

namespace FenbeVex.StateMachines
{
	/// <summary>
	/// Builds substitution data for replacing a conversation's non-player speaker with another
	/// character. It writes two lists to the blackboard. One holds localized name pairs for text
	/// replacement. The other holds an original-to-override character pair.
	/// </summary>
	public class OverrideCharacterInConversationAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<Conversation> conversation;
		[BlackboardOnly]
		public BBParameter<CharacterConfig> overrideCharacter;
		[BlackboardOnly]
		public BBParameter<List<KeyValuePair<string, string>>> saveConstantsAs;
		[BlackboardOnly]
		public BBParameter<List<KeyValuePair<CharacterConfig, CharacterConfig>>> saveCharactersAs;

		[Inject]
		ILocalizationManager l10n;
		[Inject]
		ConversationManager conversationManager;

		protected override string info { get { return "Override " + overrideCharacter + " in " + conversation + "; consts " + saveConstantsAs + "; characters " + saveCharactersAs; } }

		protected override void OnExecute()
		{
			if (conversation.value == null) {
				// A missing conversation throws instead of ending the action, so it stops this
				// execution.
				throw new Exception ("conversation.value == null");
			}
			// Takes the first dialog whose character is set and is not the player. If none
			// matches, dialog is null.
			var dialog = conversation.value.dialogs.Find (x => {return x.character != null && x.character.isPlayer == false;});


			var overrideName = l10n[overrideCharacter.value.characterName];
			// Both names are localized, so the pairs match displayed text.
			var targetName = dialog == null ? null : l10n[dialog.character.characterName];


			var consts = new List<KeyValuePair<string,string>> ();
			// With override name N and target name T, consts becomes [("CharacterName", N), (T,
			// N)]. Without a matching dialog, only the first pair is added.
			consts.Add (new KeyValuePair<string,string>("CharacterName", overrideName));
			if (targetName != null) {
				consts.Add (new KeyValuePair<string,string> (targetName, overrideName));
			}

			saveConstantsAs.value = consts;

			var characters = new List<KeyValuePair<CharacterConfig,CharacterConfig>> ();
			// With no matching dialog, an empty character list is stored.
			if (dialog != null) {
				characters.Add (new KeyValuePair<CharacterConfig,CharacterConfig>(dialog.character, overrideCharacter.value));
			}

			saveCharactersAs.value = characters;

			EndAction(true);
		}
	}
}
