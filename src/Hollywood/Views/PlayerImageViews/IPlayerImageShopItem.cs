/*
 * Declares a shop item view with Init, a settable purchase config, a Toggle, a Transform, and an
 * OnSelected event that carries the item itself.
 */
using System;
using FenbeVex.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.PlayerImageViews
{
    public interface IPlayerImageShopItem
    {
        void Init();
        PurchaseItem Config { get; set; }
        Toggle toggle { get; }
        event Action<IPlayerImageShopItem> OnSelected;
        Transform transform { get; }
    }
}
