/*
 * Exposes whether the user cancelled the Facebook connect act.
 */
namespace FenbeVex.Core.Social.Facebook.Acts
{
   public interface IConnectToFacebookAct
   {
      bool CanceledByUser { get; }
   }
}
