/*
 * Builds the backend login request. Its body serializes with Newtonsoft under the JSON names
 * loginType and loginData, and loginData holds accessToken. Both values come in through the
 * constructor and go into the body field inherited from BackendRequest.
 */
using FenbeVex.Core.Social.Backend.Requests;
using Newtonsoft.Json;

namespace FenbeVex.Core.Social.Impl.Auth.Requests
{
    public class LoginRequest: BackendRequest
    {
        public LoginRequest(string loginType, string accessToken)
        {
            this.body = new LoginRequestBody
            {
                LoginType = loginType,
                LoginData = new LoginRequestBody.LoginDataImpl
                {
                    AccessToken = accessToken
                }
            };
        }
        /// <summary>
        /// The getters are public so the serializer can read them. The setters are limited to
        /// derived types and this assembly, which is how the constructor fills them.
        /// </summary>
        protected class LoginRequestBody
        {
            [JsonProperty(PropertyName = "loginType")]
            public string LoginType { protected internal set; get; }

            [JsonProperty(PropertyName = "loginData")]
            public LoginDataImpl LoginData { protected internal set; get; }

            public class LoginDataImpl
            {
                [JsonProperty(PropertyName = "accessToken")]
                public string AccessToken { protected internal set; get; }
            }
        }
    }
}
