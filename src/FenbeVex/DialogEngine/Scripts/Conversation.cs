/*
 * Holds one conversation asset, created from the editor menu: its dialog nodes, characters, type
 * settings and layout size. Queries scan the dialog list to find the root dialog, detect location
 * transitions and collect speaking characters. OnEnable makes sure the list exists, so Init and
 * the queries can iterate it without a null check.
 */
using FenbeVex.Configs;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.DialogEngine.Scripts.Nodes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.DialogEngine.Scripts
{
	[Serializable]
	[CreateAssetMenu(fileName = "NewConversation",
		menuName = "GarraNex/Conversation",
		order = 1)]
	public class Conversation : LanveTor
	{
		public string conversationName = "Conversation Name";

		public CharacterConfig defaultCharacter;
		public List<DialogBase> dialogs;
		public List<string> tags;

		public ConversationTypeEnum prevType;
		public ConversationTypeEnum type;
		public ConversationQuestTypeEnum conversationQuestType;
		public bool canHaveOptionsOnClick;
		public bool wantsConnection;
		public DialogBase connectionDialog;

		public List<CharacterConfig> characters;

		public bool keepAnimations;

		public Vector2 size;

		[Tooltip("This characters will be available for animation poses assigning regardless their presence in dialogs.")]
		public List<CharacterConfig> additionalCharactersForAnimation;

		public bool HasLocationTransition {
			get {
				// Any dialog with a transition object counts, even one whose location is unset;
				// ConversationHasTransition also requires the location.
				return dialogs.Find(x => x.locationTransition != null) != null;
			}
		}

		void OnEnable()
		{
			if(dialogs == null) {
				dialogs = new List<DialogBase>();
			}
		}

		public void Init()
		{
			if(dialogs.Count > 0) {
				for(int i = 0; i < dialogs.Count; i++) {
					dialogs[i].Init();
				}
			}
		}

		/// <summary>
		/// The root is the first Dialog with no inputs; other DialogBase kinds are skipped, and
		/// null is returned when nothing qualifies.
		/// </summary>
		public Dialog GetRootDialog()
		{
			for(int i = 0; i < dialogs.Count; i++) {
				Dialog d = dialogs[i] as Dialog;
				if(d != null) {
					if(d.inputs.Count == 0) {
						return d;
					}
				}
			}

			return null;
		}

		public bool ConversationHasTransition()
		{
			DialogBase dialog = dialogs.Find(x => (x.locationTransition != null && x.locationTransition.location != null));
			return dialog != null;
		}

		public HashSet<CharacterConfig> GetAllCharacters()
		{
			HashSet<CharacterConfig> characters = new HashSet<CharacterConfig>();
			// Only speakers set on dialogs are gathered, not the characters or
			// additionalCharactersForAnimation lists; the set drops duplicates.
			foreach(DialogBase dialog in dialogs) {
				if(dialog.character == null) {
					continue;
				}

				characters.Add(dialog.character);
			}

			return characters;
		}
	}
}
