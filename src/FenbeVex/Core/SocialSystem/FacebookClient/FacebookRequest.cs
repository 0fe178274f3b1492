/*
 * Base for Graph API requests. Subclasses supply only the query, while the method defaults to GET
 * and the form data to null. A subclass may override either default.
 */
namespace FenbeVex.Core.SocialSystem.FacebookClient
{
    using System.Collections.Generic;
    using Facebook.Unity;

    public abstract class FacebookRequest : IFacebookRequest
    {
        public abstract string Query { get; }

        public virtual Facebook.Unity.HttpMethod Method
        {
            get
            {
                return Facebook.Unity.HttpMethod.GET;
            }
        }

        public virtual IDictionary<string, string> FormData
        {
            get
            {
                return null;
            }
        }
    }
}
