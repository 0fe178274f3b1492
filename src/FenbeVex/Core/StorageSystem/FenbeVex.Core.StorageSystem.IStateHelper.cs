/*
 * Reads state and data versions from raw state text and detects encrypted bytes.
 */
namespace FenbeVex.Core.StorageSystem
{
    public interface IStateHelper
    {
        int GetStateVersion(string rawState);
        int GetDataVersion(string rawState);
        bool IsEncrypted(byte[] data);
    }
}
