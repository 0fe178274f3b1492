/*
 * Describes a user picture by url, silhouette flag, and float width and height.
 */
namespace FenbeVex.Core.Social.Facebook.Components.UserProfiles
{
   public interface IFacebookUserPicture
   {
      string Url { get; }
      bool IsSilhouette { get; }
      float Width { get; }
      float Height { get; }
   }
}
