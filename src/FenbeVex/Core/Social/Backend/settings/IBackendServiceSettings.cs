/*
 * Declares read access to the backend settings. These are the application token, Facebook access
 * token, user name and id, device type, server url, game key and application user id.
 * GrantedPermissions is the only member here with a setter.
 */
using FenbeVex.Core.Social.Facebook.Components.Permissions;

namespace FenbeVex.Core.Social.Backend.settings
{
   public interface IBackendServiceSettings
   {
      string ApplicationToken { get; }
      string FacebookAccessToken { get; }
      uint DeviceType { get; }
      string ServerUrl { get; }
      string GameKey { get; }
      string ApplicationUserId { get; }
      string FacebookUserName { get; }
      string FacebookUserID { get; }
      FacebookPermissions GrantedPermissions { get; set; }
   }

   /// <summary>
   /// Redeclares several members with setters using new. Code that holds this type can update them,
   /// while holders of the base type only read them; DeviceType, ServerUrl and GameKey stay
   /// read-only.
   /// </summary>
   public interface IUpdatableBackendServiceSettings : IBackendServiceSettings
   {
      new string ApplicationToken { get; set; }
      new string FacebookAccessToken { get; set; }
      new string ApplicationUserId { get; set; }
      new string FacebookUserName { get; set; }
      new string FacebookUserID { get; set; }
      new FacebookPermissions GrantedPermissions { get; set; }
   }
}
