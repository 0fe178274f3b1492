namespace FenbeVex.ResourcesEngine
{
    /// <summary>
    /// Never asks for an app update: the app version is not checked or recorded.
    /// </summary>
    public class DummyForceUpdateManager : ForceUpdateManager
    {
        public override void Init()
        {
        }
    }
}
