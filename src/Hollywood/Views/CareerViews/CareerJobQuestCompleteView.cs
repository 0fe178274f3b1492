/*
 * Plays the quest success animation with a title, then tells the given callback when the animator
 * reaches its Done state. PlaySuccessAnimation stores the callback and starts the clip, and Update
 * polls animator layer 0 each frame to commit it once.
 */
using Assets.FenbeVex.Common.Callback;
using FenbeVex.IoC;
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.CareerViews
{
    public class CareerJobQuestCompleteView : UIView
    {
        [SerializeField] Animator animator;
        [SerializeField] StandardText title;

        /// <summary>
        /// Replaced by each PlaySuccessAnimation call; a commit still pending for an earlier
        /// callback is lost.
        /// </summary>
        ICommitableDelegate callback;
        private string stateName;
        private bool committed;

        /// <summary>
        /// Calls CommitSuccess once when the animator reaches the Done state, and throws
        /// if no callback was set.
        /// </summary>
        private void Update()
        {
            if (!committed && animator.GetCurrentAnimatorStateInfo(0).IsName("Done"))
            {
                committed = true;
                callback.CommitSuccess();
            }
        }

        public void PlaySuccessAnimation(string text, ICommitableDelegate callback)
        {
            this.callback = callback;
            // Clearing the flag lets each call commit once, even after an earlier play has
            // finished.
            committed = false;
            title.TextKey = text;
            animator.Play("Success");
        }
    }
}
