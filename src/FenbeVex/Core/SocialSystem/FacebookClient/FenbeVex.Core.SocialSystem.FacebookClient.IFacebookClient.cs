/*
 * Turns a Facebook request into an act that carries its graph result.
 */
namespace FenbeVex.Core.SocialSystem.FacebookClient
{
    public interface IFacebookClient
    {
        IFacebookAct MakeRequest(IFacebookRequest request);
    }
}
