using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// The app's store page on Google Play.
    /// </summary>
    public class PlayStoreUrlUtility : IStoreUrlUtility
    {
        public string url
        {
            get { return "market://details?id=" + Application.identifier; }
        }
    }
}
