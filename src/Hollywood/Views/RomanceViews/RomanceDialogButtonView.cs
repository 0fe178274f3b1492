/*
 * Wraps a button for the romance dialog: a click raises clickAction and then OnActivate with this
 * view, and Deactivate and Restore hide or show the whole object. Init attaches the click handler
 * and Uninit removes every listener on the button.
 */
using System;
using FenbeVex.Common;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceDialogButtonView : UIView, IActivatableScreenItem, IRomanceDialogButtonView
    {
        [SerializeField] private ExtendedButton clickButton;

        public event Action clickAction;
        
        #region Injected Serialized Properties

        [Inject] private IActivatioHelper activatioHelper;

        #endregion
        
        #region Public properties

        public event Action<IActivatableScreenItem> OnActivate;

        #endregion
        
        #region View lifecycle

        public override void Init()
        {
            base.Init();
            clickButton.onClick.AddListener(OnClick);
        }

        #endregion

        #region Public methods

        public override void Uninit()
        {
            clickButton.onClick.RemoveAllListeners();
        }

        public override void OnClick()
        {
            // clickAction fires before OnActivate, so plain click listeners run before whatever
            // reacts to activation.
            clickAction.Dispatch();
            
            OnActivate.Dispatch(this);
        }
        
        #endregion

        #region Act methods

        public void Restore()
        {
            // Restore and Deactivate toggle the whole GameObject, so a deactivated button is
            // hidden along with its children.
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
