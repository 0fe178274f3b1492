/*
 * Four build targets: iOS, Android, WebGL and StandaloneWindows.
 */
namespace FenbeVex.AssetLoadingSystem
{
    public enum Platform
    {
        iOS,
        Android,
        WebGL,
        StandaloneWindows
    }
}
