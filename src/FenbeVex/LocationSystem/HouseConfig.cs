/*
 * Serializable group of location configs that forms one house: a name, its street room and its
 * rooms.
 */
using FenbeVex.Core.Utilities.Bridge;

namespace FenbeVex.LocationSystem
{
    [System.Serializable]
    public class HouseConfig : LanveTor
    {
        public string houseName;
        public LocationConfig streetRoom;
        public LocationConfig[] rooms;
    }
}
