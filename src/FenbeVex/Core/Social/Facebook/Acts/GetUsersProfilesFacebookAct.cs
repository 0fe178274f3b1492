/*
 * Act that loads a user's friends, or invitable friends when the flag is set, through the Facebook
 * service. It relays each progress update and finishes with the service act's outcome. Profiles is
 * refreshed from the service act on every progress event and on success, so listeners read the
 * latest snapshot.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Facebook.Components.UserProfiles;
using FenbeVex.Core.Social.Facebook.Services;

namespace FenbeVex.Core.Social.Facebook.Acts
{
    public class GetUsersProfilesFacebookAct : AbstractAct, IAct, IGetUsersProfilesFacebookAct
    {
        private IFacebookService _service;
        private IGetUsersProfilesFacebookServiceAct _serviceAction;

        private uint _profilePictureWidth;
        private uint _profilePictureHeight;

        private bool _invitableFriends;
        private string _accessToken;

        public event Action OnProgress;

        public List<IFacebookUserProfile> Profiles { get; private set; }

        public GetUsersProfilesFacebookAct(IFacebookService service, string accessToken, bool invitableFriends, uint profilePictureWidth, uint profilePictureHeight) : base(null) {
            _service = service;

            _accessToken = accessToken;
            _invitableFriends = invitableFriends;
            _profilePictureWidth = profilePictureWidth;
            _profilePictureHeight = profilePictureHeight;
        }

        override protected void Start () {
            base.Start();

            // The request is made only when Start runs, not in the constructor. The picture size
            // is passed through unchanged.
            _serviceAction = _invitableFriends ? _service.GetInvitableFriends(_accessToken, _profilePictureWidth, _profilePictureHeight) : _service.GetFriends(_accessToken, _profilePictureWidth, _profilePictureHeight);

            _serviceAction.OnProgress += serviceActionProgressHandler;
            _serviceAction.TriggerOnComplete<IGetUsersProfilesFacebookServiceAct>(serviceActionCompleteHandler);
        }

        private void serviceActionProgressHandler()
        {
            AppendProfiles();
            if(OnProgress != null) {
                OnProgress();
            }
        }

        private void serviceActionCompleteHandler(IGetUsersProfilesFacebookServiceAct act)
        {
            if (act.Success) {
                AppendProfiles();

                SetComplete(true, null, false);
            }
            else {
                // On failure, Profiles keeps the last progress snapshot, or stays null if no
                // progress arrived.
                SetComplete(act.Success, act.ErrorMessage, false);
            }

            // Progress listeners are dropped once the act finishes, whatever the outcome.
            OnProgress = null;
        }

        private void AppendProfiles() {
            // Builds a new list copied from the service act's current profiles instead of adding
            // to the old one, so earlier references keep their old contents.
            Profiles = new List<IFacebookUserProfile>(_serviceAction.Profiles.Count);
            for(int i = 0; i < _serviceAction.Profiles.Count; i++) {
                Profiles.Add(_serviceAction.Profiles[i]);
            }
        }
    }
}
