using System;
using System.Collections;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class DummyRomanceManager : IRomanceManager
    {
        public void Init()
        {
        }

        public void Uninit()
        {
        }

        public IEnumerator CreateRomanceCharactersOnSceneRoutine(Action<bool> callback)
        {
            // Reports false to the caller before ending, so anything waiting on the callback still
            // continues, treating character creation as unsuccessful.
            Extension.Dispatch(callback, false);
            yield break;
        }

        public void CheckForPhoneCall()
        {
        }
    }
}
