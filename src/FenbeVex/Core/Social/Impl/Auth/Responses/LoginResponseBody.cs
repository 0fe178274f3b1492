/*
 * Maps the JSON body of a backend login response onto fields named after the JSON keys. LoginAct
 * reads only accessToken from it. The date fields are kept as raw strings and are not parsed here.
 */
using Newtonsoft.Json;

namespace FenbeVex.Core.Social.Impl.Auth.Responses
{
    public class LoginResponseBody
    {
        [JsonProperty(PropertyName = "authPass")]
        public readonly bool authPass;

        [JsonProperty(PropertyName = "accessToken")]
        public readonly string accessToken;

        [JsonProperty(PropertyName = "isNewUser")]
        public readonly bool isNewUser;

        [JsonProperty(PropertyName = "lastLogin")]
        public readonly string lastLogin;

        [JsonProperty(PropertyName = "lastLoginBySameType")]
        public readonly string lastLoginBySameType;

        [JsonProperty(PropertyName = "signUpDate")]
        public readonly string signUpDate;

        [JsonProperty(PropertyName = "uid")]
        public readonly string uid;
    }
}
