/*
 * On the first Start, injects dependencies and adds an animation event at the configured time to
 * the first clip of the child Animator's controller, so playing that animation calls PlaySound,
 * which sends the serialized AudioClip to AudioManager.
 */
using UnityEngine;
using FenbeVex.IoC;

namespace FenbeVex.Audio
{
	public class PlayAudioClipOnAnimation : MonoBehaviour, Injectable
	{
		[SerializeField]
		AudioClip clip;
		[SerializeField]
		float time;

		#pragma warning disable 649

		[Inject]
		AudioManager audioManager;

		#pragma warning restore 649

		bool initComplete;

		void Start()
		{
			if(initComplete == false)
			{
				this.InjectMono();
				AddEvent(0, time, "PlaySound", 0f);
				initComplete = true;
			}
		}

		private void AddEvent(int MyClip, float time, string functionName, float floatParameter)
		{
			var animator = GetComponentInChildren<Animator>();
			AnimationEvent e = new AnimationEvent();
			e.functionName = functionName;
			e.floatParameter = floatParameter;
			e.time = time;
			AnimationClip clip = animator.runtimeAnimatorController.animationClips[MyClip];
			// Adds nothing when an event with the same function name and time already exists,
			// since a clip asset can be shared by other objects.
			foreach(AnimationEvent existing in clip.events)
				if(existing.functionName == functionName && existing.time == time)
					return;
			clip.AddEvent(e);
		}

		void PlaySound()
		{
			audioManager.PlaySound(clip);
		}
	}
}
