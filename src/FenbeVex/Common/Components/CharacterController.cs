/*
 * On Start, creates the configured character under this object and plays the named animation on it
 * once the factory has loaded it.
 */
namespace FenbeVex.Common.Components
{
	using Configs;
	using Game.Characters;
	using ResourcesEngine;
	using IoC;
	using UnityEngine;
	using Utilities;

	public class CharacterController: MonoBehaviour, Injectable
	{
		[Inject] private ICharacterFactory characterFactory = null;

		[SerializeField] private CharacterConfig characterConfig = null;
		[SerializeField] private string animationName = "LevelUp";

		private void Start()
		{
			// Fills the injected factory; this call must come before the factory is used.
			this.Inject();
			
			characterFactory.LoadBundleAndCreateCharacter(characterConfig, (CharacterView character) =>
			{
				character.transform.SetParent(this.transform, false);
				CharacterUtility.SetUILayer(character, 8);
				
				character.PlayAnimation(animationName);
			});
		}
	}
}
