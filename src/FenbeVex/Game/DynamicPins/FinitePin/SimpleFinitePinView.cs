/*
 * Unity component behind a finite pin. Write-only properties push the title, remaining amount,
 * slider progress and visibility into its UI parts, and PlayAnimation plays an Animator state by
 * name. Both buttons feed the single OnClick event. On destroy, it drops its button listeners and
 * raises OnViewDestroy with itself, which lets the controller and the pin group unhook.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.Utilities;

namespace FenbeVex.Game.DynamicPins.FinitePin
{
    public class SimpleFinitePinView : MonoBehaviour, ISimpleFinitePinView, IDynamicPinView
    {
        [SerializeField]
        private ExtendedButton openCloseButton;
        [SerializeField]
        private ExtendedButton pinButton;
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private StandardText titleText;
        [SerializeField]
        private StandardText amountText;
        [SerializeField]
        private Animator animator;

        public event Action<IDynamicPinView> OnViewDestroy;
        public event Action OnClick;

        public string Title
        {
            set
            {
                titleText.text = value;
            }
        }

        public int Amount
        {
            set
            {
                amountText.text = value.ToString();
            }
        }

        public float Progress
        {
            set
            {
                // Unity's Slider clamps the value to its own min and max.
                slider.value = value;
            }
        }

        public bool IsVisible
        {
            set
            {
                gameObject.SetActive(value);
            }
        }

        public string Name
        {
            get
            {
                return gameObject.name;
            }
        }

        /// <summary>
        /// This explicit implementation maps the interface's transform onto the component's own
        /// Transform.
        /// </summary>
        Transform IDynamicPinView.transform
        {
            get
            {
                return transform;
            }
        }
         
        /// <summary>
        /// Listeners are attached in Start, so clicks reach OnClick only after Start has run.
        /// </summary>
        private void Start()
        {
            openCloseButton.onClick.AddListener(OpenCloseButtonClickHandler);
            pinButton.onClick.AddListener(OpenCloseButtonClickHandler);
        }

        protected void OnDestroy()
        {
            openCloseButton.onClick.RemoveAllListeners();
            pinButton.onClick.RemoveAllListeners();

            OnViewDestroy.Dispatch<IDynamicPinView>(this);
        }

        public void PlayAnimation(string value)
        {
            animator.Play(value);
        }

        private void OpenCloseButtonClickHandler()
        {
            OnClick.Dispatch();
        }
    }
}
