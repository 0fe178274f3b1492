/*
 * Exposes the id of the app request a delete act targets.
 */
namespace FenbeVex.Core.Social.Facebook.Acts
{
   public interface IDeleteRequestFacebookServiceAct
   {
      string RequestId { get; }
   }
}
