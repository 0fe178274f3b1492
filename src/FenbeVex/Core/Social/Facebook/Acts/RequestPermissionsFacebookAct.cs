/*
 * Act that asks the Facebook service for a set of permissions and reports which ones were granted.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Facebook.Components.Permissions;
using FenbeVex.Core.Social.Facebook.Services;

namespace FenbeVex.Core.Social.Facebook.Acts
{
    public class RequestPermissionsFacebookAct : AbstractAct, IAct, IRequestPermissionsFacebookAct
    {
        public FacebookPermissions RequestedPermissions { get; private set; }
        public FacebookPermissions ApprovedPermissions { get; private set; }

        public RequestPermissionsFacebookAct(IFacebookService service, FacebookPermissions permissions) : base(null) {
            RequestedPermissions = permissions;

            // The request is sent as soon as the act is constructed.
            service.RequestPermissions(permissions.GetAsStringList()).TriggerOnComplete<IRequestPermissionsFacebookServiceAct>(ServiceRequestPermissionsActionCompleteHandler);
        }

        private void ServiceRequestPermissionsActionCompleteHandler(IRequestPermissionsFacebookServiceAct act) {
            if (act.Success) {
                // Granted names are turned back into flags, and names outside the known map are
                // logged and dropped. On failure, ApprovedPermissions keeps its default value.
                ApprovedPermissions = new FacebookPermissions().SetAsStringList(act.GrantedPermissions);

                SetComplete(true, null, false);
            }
            else {
                SetComplete(act.Success, act.ErrorMessage, false);
            }
        }
    }
}
