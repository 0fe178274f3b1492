/*
 * Three asset file kinds: Standard, Character and Location; Standard is the default.
 */
namespace FenbeVex.AssetLoadingSystem
{
    public enum MZAssetFileType
    {
        Standard,
        Character,
        Location
    }
}
