/*
 * Dialog button that reports a click to OnActivate subscribers, passing itself. Restore shows it
 * and adds the click listener, Deactivate hides it and removes every listener; Init calls Restore
 * and OnDestroy calls Deactivate.
 */
using Assets.FenbeVex.Common.Callback;
using FenbeVex.Common;
using FenbeVex.IoC.MCVS;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
    public class CareerJobDialogButtonView : View, IActivatableScreenItem
    {
        [SerializeField] Image image;
        [SerializeField] Button dialogButton;

        public event Action<IActivatableScreenItem> OnActivate;

        public void SetImage(Sprite value)
        {
            image.sprite = value;
        }
        public override void Init()
        {
            base.Init();
            Restore();
        }

        protected override void OnDestroy()
        {
            Deactivate();
            base.OnDestroy();
        }

        private void OnClick()
        {
            OnActivate(this);
        }

        /// <summary>
        /// Each call adds one more listener, and only Deactivate removes them, so the two are meant
        /// to alternate.
        /// </summary>
        public void Restore()
        {
            gameObject.SetActive(true);
            dialogButton.onClick.AddListener(OnClick);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
            // Removes all listeners, including any added by other code.
            dialogButton.onClick.RemoveAllListeners();
        }
    }
}
