/*
 * Plain data holder with a name, a hidden flag and a float progress value.
 */
namespace FenbeVex.Game.RelationshipSystem
{
    public class RomanceTraitViewData
    {
        public string name;
        public bool hidden;
        public float progress;
    }
}
