/*
 * Declares an OK pop-up that takes a title key and a message key, and has a write-only flag for
 * whether the OK button is visible.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;
using System;

namespace FenbeVex.Game.CommonUI
{
    public interface IOkPopUp : IPopUpView, IMonoBehaviour
    {
        /// <summary>
        /// Only titleKey and messageKey are required. The three callbacks default to null, and
        /// confirmButtonText has its own default.
        /// </summary>
        void SetData(string titleKey, string messageKey, Action okCallback = null, Action cancelCallback = null, Action noCallaback = null, string confirmButtonText = "");
        bool OkButtonVisibility { set; }
    }
}
