/*
 * Declares force-update version data: a new-version flag, version strings and an Init call.
 */
namespace FenbeVex.ResourcesEngine
{
    public interface IForceUpdateManager
    {
        bool NewVersion { get; }

        string MinCodeVersion { get; }

        string AppVersion { get; }

        void Init();

        string VersionHistory { get;  }
    }
}
