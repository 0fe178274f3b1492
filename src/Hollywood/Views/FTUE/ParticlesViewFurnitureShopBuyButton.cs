/*
 * A ParticlesView subtype that declares no members and provides only a separate type.
 */
namespace Hollywood.Views.FTUE
{
    public class ParticlesViewFurnitureShopBuyButton : ParticlesView
    {
    }
}
