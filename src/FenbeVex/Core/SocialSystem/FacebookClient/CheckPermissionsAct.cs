/*
 * Act that asks the Facebook Graph API for the logged-in user's permissions and collects the
 * granted ones. Start fails the act at once when no user is logged in. Otherwise
 * PermissionQueryCallback parses the raw JSON into PermissionRootData and fills
 * GrantedPermissions. The act completes once on each path, and succeeds only after the list has
 * been parsed.
 */
namespace FenbeVex.Core.SocialSystem.FacebookClient
{
    using FenbeVex.Core.Social.Common.Acts;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Facebook.Unity;
    using System.Collections;

    public class CheckPermissionsAct : AbstractAct
    {
        /// <summary>
        /// Stays null until a callback arrives with a non-null result dictionary. The set is
        /// created before parsing, so a failed parse leaves it empty, not null.
        /// </summary>
        public HashSet<string> GrantedPermissions;

        public CheckPermissionsAct() : base(null){}

        protected override void Start()
        {
            base.Start();

            if (FB.IsLoggedIn)
                FB.API("/me/permissions", Facebook.Unity.HttpMethod.GET, PermissionQueryCallback, null);
            else
                SetComplete(false, "Not Logged in yet", true);
        }

        void PermissionQueryCallback(IGraphResult result)
        {
            // A missing result and a missing parsed dictionary both end the act as failed before
            // any parsing.
            if (result == null || ((IDictionary<string, object>)result.ResultDictionary) == null)
            {
                SetComplete(false, "Result is null", false);
                return;
            }

            GrantedPermissions = new HashSet<string>();

            IEnumerable<PermissionData> data = ExtractData(result);
            if (data == null)
            {
                SetComplete(false, "Could not convert raw result into meaningful data", false);
                return;
            }

            foreach (PermissionData permission in data)
            {
                // Only entries whose status is exactly granted are kept. For example, email
                // granted and user_friends declined give a set containing just email.
                if (permission.status == "granted")
                    GrantedPermissions.Add(permission.permission);
            }

            SetComplete(true, null, false);
        }

        IEnumerable<PermissionData> ExtractData(IGraphResult result)
        {
            PermissionRootData data = JsonConvert.DeserializeObject<PermissionRootData>(result.RawResult);
            // A JSON null body deserializes to null, which is passed back for the caller's failure
            // check. Malformed JSON throws from JsonConvert instead.
            return data != null ? data.data : null;
        }
    }

    /// <summary>
    /// Matches the Graph response shape, where the permission entries sit under a data array.
    /// </summary>
    public class PermissionRootData
    {
        public IEnumerable<PermissionData> data;
    }

    public class PermissionData
    {
        public string permission;
        public string status;
    }
}
