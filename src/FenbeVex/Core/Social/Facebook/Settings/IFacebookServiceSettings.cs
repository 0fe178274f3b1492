/*
 * Exposes an application id; the updatable variant redeclares it with a setter through new.
 */
using System;

namespace FenbeVex.Core.Social.Facebook.Settings
{
   public interface IFacebookServiceSettings
   {
      string ApplicationId { get; }
   }

   public interface IUpdatableFacebookServiceSettings : IFacebookServiceSettings
   {
      new string ApplicationId { get; set; }
   }
}
