/*
 * A sidebar entry for a career job. SetData shows the job's icon. HideAndDestroy plays the Failed
 * animation and removes the object a second later, or at once when no Animator is assigned.
 * OnDestroy strips the click button's listeners.
 */
namespace Hollywood.Views.CareerViews
{
    using FenbeVex.Utilities;
    using System;
    using System.Collections;
    using global::Hollywood.Views.QuestsViews.Sidebar.Quests;
    using FenbeVex.Core.UI;
    using FenbeVex.Game.CareerSystem;
    using UnityEngine;
    using UnityEngine.UI;

    public class CareerSidebarItemView : MonoBehaviour, ISidebarItemView<CareerJobViewModel>, ISidebarAnimatedView
    {
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Button clickButton;
        [SerializeField]
        private Image image;
        [SerializeField]
        private Animator animator;

        public event Action OnClickEvent;

        public void SetData(CareerJobViewModel viewModel)
        {
            image.sprite = viewModel.CareerIconSprite;
        }

        public void HideAndDestroy()
        {
            if (animator == null)
            {
                Destroy(gameObject);
                return;
            }

            animator.Play("Failed");
            // The delay runs through CoroutineExecutor, not this component's own StartCoroutine.
            // WaitForSeconds uses scaled time, so a time scale of 0 holds back the destroy.
            CoroutineExecutor.StartCoroutine(DestroyWithDelay());
        }

        private IEnumerator DestroyWithDelay()
        {
            yield return new WaitForSeconds(1f);
            Destroy(gameObject);
        }

        public RectTransform MyRectTransform
        {
            get { return rectTransform; }
        }

        /// <summary>
        /// A plain flag with no side effects when set.
        /// </summary>
        private bool selected = false;
        public bool Selected { get { return selected; } set { selected = value; } }
        protected void OnDestroy()
        {
            clickButton.onClick.RemoveAllListeners();
        }
    }
}
