/*
 * Category tab buttons: the generic base listens to its ToggleButton and raises OnSelected with
 * itself and its ShouldZoom flag when the toggle switches on. The ClothesCategory variant also
 * shows or hides a highlight pin.
 */
using FenbeVex.UI;
using FenbeVex.Game.Clothes;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.DressUpViews
{
    internal class ClothesCategoryBaseButton<T> : MonoBehaviour
    {
        [SerializeField] public T Category;
        [SerializeField] public bool ShouldZoom;
        public event System.Action<ClothesCategoryBaseButton<T>, bool> OnSelected;

        private void Awake()
        {
            var toggle = this.As<ToggleButton>();
            toggle.onValueChanged.AddListener(OnChangedHandler);
        }

        /// <summary>
        /// Only the switch to on raises OnSelected; turning the toggle off raises nothing.
        /// </summary>
        private void OnChangedHandler(bool value)
        {
            if (value)
                OnSelected.Dispatch(this, ShouldZoom);
        }

        /// <summary>
        /// Assigns rather than adds, so any handlers attached earlier are discarded.
        /// </summary>
        protected void SetData(System.Action<ClothesCategoryBaseButton<T>, bool> onSelected)
        {
            OnSelected = onSelected;
        }
    }

    internal class ClothesCategoryButton: ClothesCategoryBaseButton<ClothesCategory>
    {
        [SerializeField] private Image highlightPin;

        public void SetData(bool pinState)
        {
            highlightPin.gameObject.SetActive(pinState);
        }
    }
}
