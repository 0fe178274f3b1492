/*
 * On Start, if animateRandomly is set, restarts the Animator's current base-layer state at a
 * random normalized time between 0 and 1.
 */
using UnityEngine;

namespace Hollywood.Views
{
	public class AnimationUtility : MonoBehaviour
	{
		public bool animateRandomly;

		public AnimationUtility()
		{}

		public void Start()
		{
			if (animateRandomly)
			{
				AnimateRandomly();
			}
		}

		void AnimateRandomly()
		{
			var animator = GetComponent<Animator>();
			var state = animator.GetCurrentAnimatorStateInfo(0);
			animator.Play(state.fullPathHash, -1, Random.Range(0f, 1f));
		}
	}
}
