/*
 * Facebook service base that adds an access token only it or a subclass may set.
 */
using FenbeVex.Core.Social.Common.Service;

namespace FenbeVex.Core.Social.Facebook.Services
{
    public partial class AbstractFacebookService : AbstractService, IService, IFacebookService
    {
        public string AccessToken { get; protected set; }

        public AbstractFacebookService () { }
    }
}
