/*
 * A dress-up controller for a friend. A second click on an unpurchased item opens no buy popup. It
 * sends the item's config through OnItemClicked for the owner to handle. Dispose also drops those
 * subscribers after the base teardown.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.Controls.ListView;
using FenbeVex.Game.Characters;
using FenbeVex.Audio;
using FenbeVex.Controller;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.Store;
using FenbeVex.UI;
using Hollywood.Views.VisualEffects;
using Hollywood.Configs;
using FenbeVex.Utilities;
using FenbeVex.IoC.Events;
using FenbeVex.CheckpointSystem;

namespace Hollywood.Views.DressUpViews {

    public class FriendDressUpViewController : DressUpViewController {
        
        public event Action<ClothesConfig> OnItemClicked;

        protected override void ProcessItem(DressUpStoreItem item) {
            ClothesConfig itemToPay = item.StoreItem.Config;
            OnItemClicked.Dispatch(itemToPay);
        }

        protected override void Dispose(IPopUpView popupView) {
            base.Dispose(popupView);
            OnItemClicked = null;
        }
    }

} //end of namespace Hollywood.Views.DressUpViews
