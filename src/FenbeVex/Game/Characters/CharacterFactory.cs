/*
 * Builds CharacterView instances from character configs. The asynchronous overloads first preload
 * the character's asset bundle in a coroutine. They then instantiate the prefab, dress it with
 * default or given clothes and colors, and pass the view to the callback. CreateCharacter and
 * CreateCharacterWithClothes instantiate directly without preloading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.Characters
{
	public class CharacterFactory : Injectable, ICharacterFactory
	{
		[Inject] private IResourceManager resourceManager;
		[Inject] private IDressUpHelper dressUpHelper;

		/// <summary>
		/// Used when fields are filled by injection; the other constructor sets them directly.
		/// </summary>
		public CharacterFactory()
		{
			
		}

		public CharacterFactory(IResourceManager resourceManager, IDressUpHelper dressUpHelper)
		{
			this.resourceManager = resourceManager;
			this.dressUpHelper = dressUpHelper;
		}
		
		public void LoadBundleAndCreateCharacter(CharacterConfig config, Action<CharacterView> onDone)
		{
			CoroutineExecutor.StartCoroutine(LoadCharacterView(config, () =>
			{
				CharacterView characterPrefab = CreateCharacterWithClothes(config);
				onDone.Dispatch(characterPrefab);
			}));
		}

		public void LoadBundleAndCreateCharacter(CharacterConfig config, IList<ClothesConfig> clothesConfigs, IList<ColorConfig> colorConfigs, Action<CharacterView> onDone)
		{
			CoroutineExecutor.StartCoroutine(LoadCharacterView(config, () =>
			{
				CharacterView characterPrefab = CreateCharacter(config);
				dressUpHelper.DressUpCharacter(characterPrefab, clothesConfigs, colorConfigs);
				onDone.Dispatch(characterPrefab);
			}));
		}

		public CharacterView CreateCharacter(CharacterConfig characterConfig)
		{
			var characterPrefab = resourceManager.Load<GameObject>(characterConfig.characterPrefabName);
			// Unity's bool conversion is false for a missing or destroyed object, so this also
			// catches a failed load, reported by prefab name.
			if (!characterPrefab)
			{
				throw new Exception(characterConfig.characterPrefabName + " is null");
			}

			var characterGo = GameObject.Instantiate(characterPrefab);
			var characterView = characterGo.As<CharacterView>();
			characterView.CharacterId = characterConfig.name;

			// The view is injected and given its config before Init, because Init registers for
			// events and reads the injected global model. The handler also ignores events until a
			// character is set.
			var animationView = characterGo.GetComponentInChildren<CharacterAnimationView>();
			if (animationView != null)
			{
				animationView.InjectMono();
				animationView.Character = characterConfig;
			
				if (!animationView.Inited)
				{
					animationView.InjectMono();
					animationView.Init();
				}
			}

			return characterView;
		}

		public CharacterView CreateCharacterWithClothes(CharacterConfig config)
		{
			var characterView = CreateCharacter(config);
			dressUpHelper.DressUpCharacter(characterView);
			return characterView;
		}

		IEnumerator LoadCharacterView(CharacterConfig config, Action onDone)
		{
			// Wraps the single config in an array so the projection yields the bundle-name
			// sequence PreloadBundles takes.
			var bundleNames = new CharacterConfig[] {config}.Select(x => x.GetCharacterBundleName(resourceManager));

			IEnumerator loadRequredCharacters = resourceManager.PreloadBundles(bundleNames);
            
			CoroutineExecutor.CoroutineItem loadCharacters = CoroutineExecutor.StartCoroutine(loadRequredCharacters);

			// onDone runs only after the preload coroutine has finished.
			yield return loadCharacters.coroutine;
			
			onDone.Dispatch();

		}
	}
}
