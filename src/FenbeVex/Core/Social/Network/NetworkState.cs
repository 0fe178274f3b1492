/*
 * Reports network state through properties that are computed on every read. The private getters
 * return fixed values, so NetworkType is always WIFI and both reachability properties are true.
 */
using System;

namespace FenbeVex.Core.Social.Network
{
    public class NetworkState : INetworkState
    {
        public NetworkType NetworkType { get { return GetNetWorkType(); } }
        
        public bool IsNetworkReachable { get { return GetIsNetworkReachable(); } }
        
        public bool IsNetworkReachableOverWifi { get { return NetworkType == NetworkType.WIFI; } }

        public Action OnChanged { get; set; }

        private NetworkType GetNetWorkType()
        {
            return NetworkType.WIFI;
        }

        private bool GetIsNetworkReachable()
        {
            return true;
        }
    }
    
    /// <summary>
    /// A closed set of three instances, since the constructor is private. Values are compared by
    /// reference, because the type has no equality override.
    /// </summary>
    public class NetworkType
    {
        public static readonly NetworkType NONE = new NetworkType();
        public static readonly NetworkType MOBILE = new NetworkType();
        public static readonly NetworkType WIFI = new NetworkType();

        private NetworkType() { }
    }
}
