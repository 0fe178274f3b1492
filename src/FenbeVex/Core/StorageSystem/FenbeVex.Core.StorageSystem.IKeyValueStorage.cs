/*
 * Generic string-keyed value storage; the session variant adds an Init step.
 */
namespace FenbeVex.Core.StorageSystem
{
    public interface IKeyValueStorage
    {
        bool ContainsKey(string key);
        void Clear();

        void SetValue<T>(string key, T value);
        T GetValue<T>(string key);
    }

    public interface ISessionKeyValueStorage : IKeyValueStorage
    {
        void Init();
    }
}
