/*
 * Serializable holder for a translation key only; it performs no lookup itself.
 */
#region

using System;
using FenbeVex.Localization;
using FenbeVex.IoC;
using UnityEngine;

#endregion

namespace FenbeVex.Localization
{
    [Serializable]
    public class LocalizedString : ILocalizedText
    {
        public string TextKey
        {
            get { return textKey; }
            set
            {
                // Null assignments are ignored and the existing key is kept.
                if (value != null)
                {
                    textKey = value;
                }
            }
        }

        [SerializeField] private string textKey;

        public LocalizedString()
        {
        }
    }
}
