/*
 * Holds mutable connection and identity values for the backend, such as server URL, tokens, game
 * key, device type, user ids and granted Facebook permissions, exposed through two settings
 * interfaces.
 */
using FenbeVex.Core.Social.Facebook.Components.Permissions;

namespace FenbeVex.Core.Social.Backend.settings
{
  public class BackendServiceSettings : IBackendServiceSettings, IUpdatableBackendServiceSettings
  {

    public  string ApplicationToken { get; set; }
    public  string FacebookAccessToken { get; set; }
    public  uint DeviceType { get; set; }
    public  string ServerUrl { get; set; }
    public  string GameKey { get; set; }
    public  string ApplicationUserId { get; set; }
    public  string FacebookUserName { get; set; }
    public  string FacebookUserID { get; set; }
    public FacebookPermissions GrantedPermissions { get; set; }
  }
}
