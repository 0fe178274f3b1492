/*
 * Supplies a list view with dress-up store cells, pairing each clothes store item with whether the
 * dress-up model reports it as worn and removable. The constructor copies the store's items and
 * subscribes to item updates. Each update replaces the copy and raises OnUpdate so the list
 * reloads. Dispose drops the subscription.
 */
namespace Hollywood.Views.DressUpViews
{
    using System;
    using System.Collections.Generic;
    using FenbeVex.Controls.ListView;
    using FenbeVex.Game.Characters;
    using FenbeVex.Game.Clothes;
    using FenbeVex.Utilities;

    internal class DressUpStoreViewModel : IDisposable, IMZListViewDataSource<DressUpStoreItem>
    {
        public event Action OnUpdate;

        public int CellHeight { get; } = 320;

        public int CellWidth { get; } = 300;

        public int Count => this.data.Count;

        private IDressUpModel dressUpModel;

        private IClothesStoreModel clothesStoreModel;

        private IList<ClothesStoreItem> data;

        public DressUpStoreViewModel(IDressUpModel dressUpModel, IClothesStoreModel clothesStoreModel)
        {
            this.dressUpModel = dressUpModel;
            this.clothesStoreModel = clothesStoreModel;

            this.clothesStoreModel.OnItemsUpdate += this.OnItemsUpdateHandler;

            // The copy keeps Count and GetItem in step with each other until the next store update
            // replaces it.
            this.data = new List<ClothesStoreItem>(this.clothesStoreModel.Items);
        }

        public void Dispose()
        {
            this.clothesStoreModel.OnItemsUpdate -= this.OnItemsUpdateHandler;
        }

        public DressUpStoreItem GetItem(int index)
        {
            // Worn and removable flags are computed on each call, so they reflect the dress-up
            // model when the cell is requested.
            return this.ToDressUpStoreItem(this.data[index]);
        }

        /// <summary>
        /// Raises OnUpdate without recopying the items, so cells get fresh flags for the same
        /// items.
        /// </summary>
        public void Update()
        {
            this.OnUpdate.Dispatch();
        }

        private void OnItemsUpdateHandler()
        {
            this.data = new List<ClothesStoreItem>(this.clothesStoreModel.Items);
            this.OnUpdate.Dispatch();
        }

        private IEnumerable<DressUpStoreItem> ToDressUpStoreItems(IEnumerable<ClothesStoreItem> source)
        {
            var items = new List<DressUpStoreItem>();

            foreach (var x in source) {
                items.Add(this.ToDressUpStoreItem(x));
            }

            return items;
        }

        private DressUpStoreItem ToDressUpStoreItem(ClothesStoreItem storeItem)
        {
            return new DressUpStoreItem {
                StoreItem = storeItem,
                CanBeRemoved = dressUpModel.CanRemove(storeItem.Config),
                IsWorn = dressUpModel.IsWorn(storeItem.Config)
            };
        }
    }
}
