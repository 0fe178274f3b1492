/*
 * Settings holder whose one ApplicationId property serves both the read and the update settings
 * interfaces.
 */
namespace FenbeVex.Core.Social.Facebook.Settings
{
    public class FacebookServiceSettings : IFacebookServiceSettings, IUpdatableFacebookServiceSettings
    {
#region IFacebookServiceSettings implementation

        public string ApplicationId { get; set; }

#endregion
    }
}
