/*
 * Shows one resource transaction as its resource sprite and AbsValue, and the gesture slot uses it
 * for both required and reward lists.
 */
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab
{
    public class RomanceGestureResourceItem : UIView
    {
        [SerializeField] private Image _image;
        [SerializeField] private StandardText _valueText;
    
        public void SetResource(GameResourceTransaction data)
        {
            _image.sprite = data.resource.sprite;
            _valueText.text = data.AbsValue.ToString();
        }
    }
}
