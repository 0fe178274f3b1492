/*
 * Describes one Graph call: its query, the SDK HttpMethod, and form fields as string key-value
 * pairs.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace FenbeVex.Core.SocialSystem.FacebookClient
{
    public interface IFacebookRequest
    {
        string Query { get; }
        HttpMethod Method { get; }
        IDictionary<string, string> FormData { get; }
    }
}
