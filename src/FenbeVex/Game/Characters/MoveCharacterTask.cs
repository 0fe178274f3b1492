/*
 * Repositions an already existing character along x only, keeping its y and z, and applies
 * Rotation. The player uses the default character view, and every other character uses its object
 * from the quest cache. Run does this as a coroutine with one-second fades and dispatches
 * onComplete at the end. MoveCharacterFast does the same move and rotation at once, with no fades
 * and no distance check.
 */
using System;
using System.Collections;
using Hollywood;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.Characters
{
	public class MoveCharacterTask : ISimpleTask, Injectable, IMoveCharacterTask
	{
		const float FADE_TIME = 1f;
		/// <summary>
		/// Example: from x 0, a target x of 8 leaves the position unchanged and only fades in if
		/// needed, while a target of 15 fades out, jumps and fades back in.
		/// </summary>
		const float MIN_DISTANCE_TO_MOVE = 10f;

		[Inject]
		DialogVisualUtility dialogVisualUtility;
		[Inject]
		GlobalViewModel globalViewModel;
		[Inject]
		DefaultCharacterManager defaultCharacterManager;

		#region Options

		public CharacterConfig Character { private get; set; }
		public Vector3 Position { private get; set; }
		public Vector3 Rotation { private get; set; }

		#endregion

		public void Run(Action onComplete)
		{
			CoroutineExecutor.StartCoroutine(MoveCharacter(onComplete));
		}

		public void MoveCharacterFast()
		{
			var characterView = GetCharacterView();
			characterView.Position = new Vector3(Position.x, characterView.Position.y, characterView.Position.z);
			SetRotation(characterView);
		}

		IEnumerator MoveCharacter(Action onComplete)
		{
			var characterView = GetCharacterView();
			var charatcerObject = characterView.gameObject;
			var startPosition = characterView.MyTransform.position;
			var distance = Mathf.Abs(startPosition.x - Position.x);
			if (distance > MIN_DISTANCE_TO_MOVE)
			{
				// The fade-out and its wait are skipped when the character is already fully
				// transparent.
				if (characterView.Alpha > 0f)
				{
					dialogVisualUtility.FadeCharacter(charatcerObject, false, FADE_TIME);
					yield return new WaitForSeconds(FADE_TIME);
				}
				characterView.Position = new Vector3(Position.x, characterView.Position.y, characterView.Position.z);
				// The fade-in is started but not awaited, so onComplete fires while the character
				// is still appearing.
				dialogVisualUtility.FadeCharacter(charatcerObject, true, FADE_TIME);
			}
			else if (characterView.Alpha < 1f)
			{
				dialogVisualUtility.FadeCharacter(charatcerObject, true, FADE_TIME);
				yield return new WaitForSeconds(FADE_TIME);
			}
			SetRotation(characterView);
			onComplete.Dispatch();
		}

		void SetRotation(CharacterView characterView)
		{
			// Rotation goes on the root, and a child named Model is reset to zero local rotation
			// so that only the root rotation shows.
			characterView.MyTransform.localRotation = Quaternion.Euler(Rotation);
			var model = characterView.MyTransform.Find("Model");
			if (model)
			{
				model.localRotation = Quaternion.Euler(Vector3.zero);
			}
		}

		CharacterView GetCharacterView()
		{
			CharacterView characterView = null;
			// Player characters use the default view; others must already be in the quest cache.
			if (Character.isPlayer)
			{
				characterView = defaultCharacterManager.DefaultCharacterView;
			}
			else
			{
				var characterObject = globalViewModel.quests.cachedCharacters.GetCharacterObject(Character);
				characterView = characterObject.GetComponent<CharacterView>();
			}
			return characterView;
		}
	}
}
