/*
 * Declares a confirm pop-up that takes a title key, a message key and a confirm action. The cancel
 * action is optional and defaults to null.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;
using System;

namespace FenbeVex.Game.CommonUI
{
    public interface IConfirmPopup : IPopUpView, IMonoBehaviour
    {
        void SetData(string titleKey, string messageKey, Action confirmEvent, Action cancelEvent = null);
    }
}
