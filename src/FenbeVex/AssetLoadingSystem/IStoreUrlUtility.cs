/*
 * Exposes a single read-only url string for the store.
 */
namespace FenbeVex.AssetLoadingSystem
{
    public interface IStoreUrlUtility
    {
        string url { get; }
    }
}
