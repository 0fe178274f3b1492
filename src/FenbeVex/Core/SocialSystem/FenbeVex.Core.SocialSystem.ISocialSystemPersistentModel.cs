/*
 * Holds social data meant to persist: profiles keyed by string, the linked user's id and name, the
 * invite install count and the autologin flag.
 */
using System.Collections.Generic;

namespace FenbeVex.Core.SocialSystem
{
    public interface ISocialSystemPersistentModel
    {
        Dictionary<string, SocialSystemProfile> Profiles { get; set; }
        string LinkedUserID { get; set; }
        string LinkedUserName { get; set; }

        uint InviteInstallsCount { get; set; }
        bool UseAutologin { get; set; }
    }
}
