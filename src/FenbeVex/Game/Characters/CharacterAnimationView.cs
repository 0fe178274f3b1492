/*
 * Drives a character's Animator from global character animation events by firing triggers named
 * after animations. Init registers the handler and swaps in the poker controller when needed.
 * Character must be set first, since the handler ignores events until then. Reset events send
 * every active view to its idle triggers; other events reach only the view whose character id
 * matches.
 */
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.Characters
{	
	public class CharacterAnimationView : View
	{
		[Inject] private GlobalViewModel globalViewModel;
		[Inject] private IEventManager eventManager;
		[SerializeField] private RuntimeAnimatorController pokerSceneAnimatorController;
		
		private Animator animator;
		private string previousAnimation;
		private int previousAnimationFrame = -1;
		private string characterName;

		private CharacterConfig character;
		public CharacterConfig Character
		{
			set
			{
				character = value;
			}
		}

		private void Awake()
		{
			animator = GetComponentInChildren<Animator>();
		}

		public override void Init()
		{
			if (Inited)
			{
				return;
			}
			base.Init();
			// Removing before adding keeps a repeated registration from calling the handler twice.
			eventManager.RemoveListener<CharacterAnimationEvent>(CharacterAnimationEventHandler);
			eventManager.AddListener<CharacterAnimationEvent>(CharacterAnimationEventHandler);

			if (globalViewModel.PokerScene && pokerSceneAnimatorController != null)
			{
				animator.runtimeAnimatorController = pokerSceneAnimatorController;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The null check covers a view destroyed before injection supplied eventManager.
			eventManager?.RemoveListener<CharacterAnimationEvent>(CharacterAnimationEventHandler);
		}

		public void FixOffsetEditor()
		{
			transform.localPosition = new Vector3(0, -450f, transform.localPosition.z);
		}

		private void CharacterAnimationEventHandler(CharacterAnimationEvent e)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			if (animator == null)
			{
				return;
			}

			if (character == null)
			{
				return;
			}

			if (e.reset)
			{
				animator.Rebind();
				if (string.IsNullOrEmpty(characterName))
				{
					// Takes the second underscore-separated part of the config name, so A_B_C
					// gives B. A name without an underscore leaves characterName empty and nothing
					// plays. The result is cached for later resets.
					var arr = character.name.Split('_');
					
					if (arr.Length > 1)
					{
						characterName = arr[1];
					}
				}

				if (!string.IsNullOrEmpty(characterName))
				{
					PlayAnimation(characterName + "_Blend_Idle");
					PlayAnimation(characterName + "_Anim_Idle");
				}
				return;
			}

			if (e.character == null)
			{
				return;
			}
			
			if (character.id != e.character.id)
			{
				return;
			}

			// The text "null" counts as a missing value. Blend fires before anim, and both
			// triggers survive because they are set in the same frame.
			if (e.blend != null && !string.IsNullOrEmpty(e.blend) && e.blend != "null")
			{
				PlayAnimation(e.blend);
			}

			if (e.anim != null && !string.IsNullOrEmpty(e.anim) && e.anim != "null")
			{
				PlayAnimation(e.anim);
			}
		}

		public void PlayAnimation(string anim)
		{
			// Clears a trigger from an earlier frame so an unconsumed one cannot fire after the new one.
			if (previousAnimation != null && previousAnimationFrame != Time.frameCount)
			{
				animator.ResetTrigger(previousAnimation);
			}

			AnimatorControllerParameter[] parameters = animator.parameters; 
			bool contains = parameters.Contains(x => x.name == anim);

			// Fires only when the Animator has a parameter of that name and layer 0 is not already
			// in a state of that name, so requests for the playing animation are ignored.
			if (contains)
			{
				if (!animator.GetCurrentAnimatorStateInfo(0).IsName(anim))
				{
					animator.SetTrigger(anim);
					previousAnimation = anim;
					previousAnimationFrame = Time.frameCount;
				}
			}
		}
	}
}
