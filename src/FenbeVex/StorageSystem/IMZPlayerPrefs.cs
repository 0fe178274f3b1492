/*
 * Declares string-keyed int and string storage with get and set pairs.
 */
namespace FenbeVex.StorageSystem
{
    public interface IMZPlayerPrefs
    {
        int GetInt(string name);
        void SetInt(string name, int value);

        string GetString(string name);
        void SetString(string name, string value);
    }
}
