/*
 * Pairs a decoration store item with the store button view showing it.
 */
namespace Hollywood.Views.DecorationViews
{
    public class DecorationsShopTutorialItem
    {
        public DecorationStoreItemView buttonView;        
        public DecorationStoreItem item;
    }
}
