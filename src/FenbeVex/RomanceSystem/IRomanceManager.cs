/*
 * Romance lifecycle: init and uninit, a coroutine that places scene characters and reports
 * success, and a phone-call check.
 */
using System;
using System.Collections;

namespace FenbeVex.RomanceSystem
{
    public interface IRomanceManager
    {
        void Init();
        void Uninit();
        IEnumerator CreateRomanceCharactersOnSceneRoutine(Action<bool> callback);
        void CheckForPhoneCall();
    }
}
