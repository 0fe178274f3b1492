/*
 * Sends a backend request and returns its act; OnForceLogout signals a forced logout.
 */
using FenbeVex.Core.Social.Backend.acts;
using System;

namespace FenbeVex.Core.SocialSystem.Client
{
    public interface ISocialSystemClient
    {
        event Action OnForceLogout;

        IBackendAct MakeRequest(IBackendRequest request);
    }
}
