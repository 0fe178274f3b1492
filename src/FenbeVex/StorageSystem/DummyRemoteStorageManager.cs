/*
 * Implements the remote storage interface without storing anything. Each operation waits two
 * seconds in a coroutine and then reports back through its callback.
 */
using System;
using System.Collections;
using Hollywood.Models;
using FenbeVex.Patterns;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.StorageSystem
{
    /// <summary>
    /// Dummy version of RemoteStorageManager for testing storage management workflow.
    /// </summary>
    public class DummyRemoteStorageManager : ISingleton, IRemoteStorageManager
    {
        #region IManager implementation

        public void Init ()
        {
        }

        #endregion

        #region IRemoteStorageManager implementation

        /// <summary>
        /// The given state is ignored. onDone gets null after the delay.
        /// </summary>
        public void Save (GlobalModel state, Action<string> onDone)
        {
            CoroutineExecutor.StartCoroutine(SaveCoroutine(onDone));
        }

        IEnumerator SaveCoroutine(Action<string> onDone)
        {
            yield return new WaitForSeconds(2);
            onDone.Dispatch (null);
        }

        public void Load (Action<string, GlobalModel> onDone)
        {
            CoroutineExecutor.StartCoroutine(LoadCoroutine(onDone));
        }

        IEnumerator LoadCoroutine(Action<string, GlobalModel> onDone)
        {
            yield return new WaitForSeconds(2);
            // Always reports "1" and a null model, so callers must handle loading with no model.
            onDone.Dispatch ("1", null);
        }

        /// <summary>
        /// Resets nothing. onDone gets null after two seconds.
        /// </summary>
        public void Reset (Action<string> onDone)
        {
            CoroutineExecutor.StartCoroutine(ResetCoroutine(onDone));
        }

        IEnumerator ResetCoroutine(Action<string> onDone)
        {
            yield return new WaitForSeconds(2);
            onDone.Dispatch (null);
        }

        #endregion


    }
}
