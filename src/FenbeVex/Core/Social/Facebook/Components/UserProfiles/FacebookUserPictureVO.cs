/*
 * Immutable description of a profile picture: its URL, whether it is a silhouette, and its size.
 * The constructor takes width before height, unlike the property order.
 */
namespace FenbeVex.Core.Social.Facebook.Components.UserProfiles
{
    public class FacebookUserPictureVO : IFacebookUserPicture
    {
        public float Height { get; private set; }

        public float Width { get; private set; }

        public bool IsSilhouette { get; private set; }

        public string Url { get; private set; }

        public FacebookUserPictureVO (string url, bool isSilhouette, float width, float height) {
            Url = url;
            IsSilhouette = isSilhouette;
            Width = width;
            Height = height;
        }
    }
}
