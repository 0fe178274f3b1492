/*
 * Creates a FacebookAct for each request and starts it at once. It returns the running act, so
 * callers attach completion handlers after the call is under way.
 */
namespace FenbeVex.Core.SocialSystem.FacebookClient
{
    public class FacebookClient : IFacebookClient
    {
        public FacebookClient()
        {

        }

        public IFacebookAct MakeRequest(IFacebookRequest request)
        {
            var act = new FacebookAct(request);
            act.Perform();
            return act;
        }
    }
}
