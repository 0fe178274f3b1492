/*
 * Energy-pack item with no added members; StoreView2 uses it for energy-type resources.
 */
namespace Hollywood.Views.StoreViews
{
    public class StoreResourcePurchaseItemEnergy : StoreResourcePurchaseItem2
    {
     
    }
}
