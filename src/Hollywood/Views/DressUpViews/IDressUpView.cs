/*
 * Dress-up popup contract: user actions leave the view only through its events, while the code
 * holding the view pushes state back in through the properties and the Set, Show, Add and Play
 * methods. Currency amounts, the colours panel, the purchased-only filter and the HUD flags are
 * plain read-write properties.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Controls.ListView;
using FenbeVex.Core.UI;
using FenbeVex.Game.Clothes;

namespace Hollywood.Views.DressUpViews
{
    public interface IDressUpView : IPopUpView
    {
        event Action OnDoneButton;
        event Action OnBuySoftCurrencyClick;
        event Action OnBuyHardCurrencyClick;
        /// <summary>
        /// The category, subcategory, item and colour events carry the picked object itself, and
        /// OnPurchasedOnlyChanged carries the new filter value.
        /// </summary>
        event Action<ClothesCategory> OnCategoryChanged;
        event Action<ClothesSubcategory> OnSubcategoryChanged;
        event Action<DressUpStoreItem> OnItemClicked;
        event Action<DressUpStoreItem> OnItemRemoveClicked;
        event Action<DressUpStoreColor> OnColorClicked;
        event Action<bool> OnPurchasedOnlyChanged;
        event Action OnRandomizeClicked;
        event Action OnCancelClicked;
        event Action OnGiftClicked;
        bool ColorsPanelVisible { get; set; }
        bool ShowPurchasedOnly { get; set; }
        int StatusAmount { get; set; }
        int CashAmount { get; set; }
        int DiamondsAmount { get; set; }
        bool ResourcesHUDShown { get; set; }
        bool PlayerImageHUDShown { get; set; }
        /// <summary>
        /// The store list's items come through this data source, not through a setter method like
        /// the clothes and colours.
        /// </summary>
        IMZListViewDataSource<DressUpStoreItem> StoreDataSource { get; set; }
        void AddColor(ColorConfig colorConfig);
        void SetClothes(IEnumerable<ClothesConfig> clothesConfigs);
        void SetColors(IEnumerable<DressUpStoreColor> items);
        void SetCategoryState(ClothesCategory category, bool pinState);
        /// <summary>
        /// selected names which of the given subcategories is the current one.
        /// </summary>
        void ShowSubcategories(IEnumerable<ClothesSubcategory> subcategories, ClothesSubcategory selected);
        void PlayCharacterAnimation(string triggerName);
        void PlayPurchaseAnimation();
        /// <summary>
        /// A public method beside the OnDoneButton event; it takes no arguments, so it can be
        /// called directly.
        /// </summary>
        void OnDoneButtonHandler();
    }
}
