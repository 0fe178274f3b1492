/*
 * List view for clothes store entries that turns each row's click and drop-button click into
 * list-level events carrying the row and its data.
 */
using FenbeVex.Game.Clothes;
using FenbeVex.Controls.ListView;
using FenbeVex.Utilities;
using UnityEngine.UI;

namespace Hollywood.Views.DressUpViews
{
    public class ClothesStoreListView : MZListView<DressUpContentButton, DressUpStoreItem>
    {
        public event System.Action<DressUpContentButton, DressUpStoreItem> onItemClick;
        public event System.Action<DressUpContentButton, DressUpStoreItem> onItemRemoveClick;

        protected override void SetupItem(DressUpContentButton item, DressUpStoreItem data)
        {
            // Clears every listener already on the row's buttons, so setting the row up again does
            // not stack handlers.
            item.ResetItem();

            base.SetupItem(item, data);

            item.OnClick += () => onItemClick.Dispatch(item, data);
            item.OnDropButtonClick += () => onItemRemoveClick.Dispatch(item, data);
        }
    }
}
