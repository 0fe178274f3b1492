/*
 * Extension that moves a CharacterView onto the "UI" sorting layer and the Unity layer resolved
 * from that name, using the sorting order the caller passes in.
 */
namespace FenbeVex.Game.Characters
{
    public static class CharacterUtility
    {
        private const string CharacterLayer = "UI";
        private static readonly int UILayer = UnityEngine.LayerMask.NameToLayer("UI");
        
        public static void SetUILayer(this CharacterView character, int order)
        {
            character.SortingLayer = CharacterLayer;
            character.Layer = UILayer;
            character.SortingOrder = order;
        }
    }
}
