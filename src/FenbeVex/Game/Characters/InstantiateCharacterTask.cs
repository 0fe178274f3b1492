/*
 * Resolves a character's GameObject from the quest character cache. On a miss it preloads the
 * character's bundle, looks in the cache again, and only then creates a new view and caches it.
 * The object is then placed under SpawnParent at a fixed scale, CharacterView is exposed, and
 * onComplete is dispatched. Character and SpawnParent must be set before Run, because the
 * coroutine reads them after any bundle wait. CharacterView is only valid once onComplete has
 * fired.
 */
using System;
using System.Collections;
using Hollywood;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.Characters
{
	public class InstantiateCharacterTask : ISimpleTask, Injectable, IInstantiateCharacterTask
	{
		[Inject]
		IResourceManager resManager;
		[Inject]
		GlobalViewModel globalViewModel;
		[Inject]
		FenbeVex.QuestEngine.Utilities.DialogVisualUtility dialogVisualUtility;

		#region Options

		/// <summary>
		/// Write-only options; the coroutine reads them when it runs, not when they are assigned.
		/// </summary>
		public Transform SpawnParent { private get; set; }
		public CharacterConfig Character { private get; set; }
		public ICharacterView CharacterView { get; private set; }

		#endregion

		public void Run(Action onComplete)
		{
			CoroutineExecutor.StartCoroutine(InstantiateCharacter(onComplete));
		}

		IEnumerator InstantiateCharacter(Action onComplete)
		{
			var characterGameObject = globalViewModel.quests.cachedCharacters.GetCharacterObject(Character);
			// Unity's object truth test treats both null and destroyed objects as missing.
			if (!characterGameObject)
			{
				var bundleName = Character.GetCharacterBundleName(resManager);
				var loadRequredCharacters = resManager.PreloadBundles(new[] { bundleName });
				var loadCharacters = CoroutineExecutor.StartCoroutine(loadRequredCharacters);
				yield return loadCharacters.coroutine;
				// The cache is checked again after the preload; a new view is created and added
				// only if it is still missing, so later runs reuse it.
				characterGameObject = globalViewModel.quests.cachedCharacters.GetCharacterObject(Character);
				if (!characterGameObject)
				{
					characterGameObject = dialogVisualUtility.CreateCharacterView(Character, Character.DefaultClothes, Character.DefaultColors);
					globalViewModel.quests.cachedCharacters.AddCharacter(Character, characterGameObject);
				}
			}
			SetCharacterTransform(characterGameObject, SpawnParent, Character);
			// Unity's GetComponent yields null when the object has no CharacterView component.
			CharacterView = characterGameObject.GetComponent<CharacterView>();
			onComplete.Dispatch();
		}

		void SetCharacterTransform(GameObject characterGameObject, Transform parent, CharacterConfig character)
		{
			var transform = new Core.UI.MZTransform();
			// Only the scale is set, uniformly to 0.48 on every axis; the other MZTransform fields
			// keep their defaults.
			transform.scale = new Vector3(0.48f, 0.48f, 0.48f);
			dialogVisualUtility.SetCharacterTransform(characterGameObject, parent, character, transform);
		}
	}
}
