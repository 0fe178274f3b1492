/*
 * Registers the player's chosen name as the {PLAYERNAME} replacement in the localization manager.
 * It does this whenever a name is selected later and, during Init, at once if a name is already
 * set.
 */
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UserSystem;

namespace FenbeVex.Game.Localization
{
    public class GameLocalizationManager : Injectable, IGameLocalizationManager
    {
        [Inject]
        private ILocalizationManager localization;

        [Inject]
        private UserDataModel user;

        public void Init()
        {
            user.OnPlayerNameSelected += OnPlayerNameSelectedHandler;
            if (!string.IsNullOrEmpty(user.PlayerName))
            {
                OnPlayerNameSelectedHandler();
            }
        }

        private void OnPlayerNameSelectedHandler()
        {
            localization.AddReplacement("{PLAYERNAME}", user.PlayerName);
        }
    }
}
