/*
 * Exposes an object's LocationConfig and the HouseConfig given as InFrontOfHouse.
 */
using FenbeVex.LocationSystem;

namespace Assets.FenbeVex.Game.NavigationSystem
{
    public interface INavigatable
    {
        LocationConfig Location { get; }
        HouseConfig InFrontOfHouse { get; }
    }
}
