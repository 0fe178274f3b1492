/*
 * Act that runs one Graph API call described by an IFacebookRequest and keeps its result. Start
 * checks that the SDK is initialized, then issues the call with the request's query, method and
 * form data. The callback completes the act as failed with the Graph error text, or as successful
 * with Result set.
 */
namespace FenbeVex.Core.SocialSystem.FacebookClient
{
    using FenbeVex.Core.Social.Common.Acts;
    using Facebook.Unity;
    using System;

    public class FacebookAct : AbstractAct, IFacebookAct
    {
        private readonly IFacebookRequest request;

        public IGraphResult Result { get; private set; }

        public FacebookAct(IFacebookRequest request) : base(null)
        {
            // A null request is rejected here, so Start can use it without a check.
            if (request == null)
                throw new ArgumentNullException();
            this.request = request;
        }

        protected override void Start()
        {
            // Throws before base.Start runs when the SDK is not initialized.
            if (!FB.IsInitialized)
                throw new InvalidOperationException();

            base.Start();

            FB.API(request.Query, request.Method, OnCalllback, request.FormData);
        }

        private void OnCalllback(IGraphResult result)
        {
            // Result stays null on failure, so only a successful act exposes the graph result.
            if (!string.IsNullOrEmpty(result.Error))
            {
                SetComplete(false, result.Error);
                return;
            }

            Result = result;
            SetComplete(true);
        }
    }
}
