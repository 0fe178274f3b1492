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

        ICommitableDelegate callback;
        private string stateName;

        /// <summary>
        /// Calls CommitSuccess on every frame while the animator is in the Done state, and throws
        /// if no callback was set.
        /// </summary>
        private void Update()
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Done"))
            {
                callback.CommitSuccess();
            }
        }

        public void PlaySuccessAnimation(string text, ICommitableDelegate callback)
        {
            this.callback = callback;
            title.TextKey = text;
            animator.Play("Success");
        }
    }
}
