/*
 * Declares a bot player that gets the game UI panel in Init, is started with fastMode and
 * failFirst flags, and can be stopped.
 */
using UnityEngine;

namespace FenbeVex.BotSystem
{
    public interface IBotPlayerController
    {
        void Init(Transform gameUiPanel);
        void Start(bool fastMode, bool failFirst);
        void Stop();
    }
}
