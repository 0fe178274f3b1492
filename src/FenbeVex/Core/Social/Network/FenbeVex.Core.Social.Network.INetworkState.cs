/*
 * Reports network type and reachability; OnChanged is a delegate property, so assigning it
 * replaces any earlier handler.
 */
using System;

namespace FenbeVex.Core.Social.Network
{
    public interface INetworkState
    {
        NetworkType NetworkType { get; }
        bool IsNetworkReachable { get; }
        bool IsNetworkReachableOverWifi { get; }
        Action OnChanged { get; set; }
    }
}
