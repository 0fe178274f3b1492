/*
 * Calls back once the game reports itself initialised: right away if it already is, otherwise by
 * polling every two seconds in a coroutine.
 */
namespace FenbeVex.Game.CareerSystem
{
    using System;
    using System.Collections;
    using Game.ApplicationModels;
    using Patterns;
    using Utilities;
    using IoC;

    public class WaitForGameInitializedTask : IDisposable, ISimpleTask, Injectable, IWaitForGameInitializedTask
    {
        [Inject]
        private GlobalViewModel globalViewModel;

        private event Action OnComplete;
        
        private CoroutineExecutor.CoroutineItem coroutineItem;
        
        public void Run( Action onComplete )
        {
            if ( IsReady() )
            {
                onComplete();
                return;
            }
            
            OnComplete = onComplete;
            coroutineItem = CoroutineExecutor.StartCoroutine(WaitForSeconds(2));
        }

        public void Dispose()
        {
            // The coroutine is only started when Run had to wait, so there may be nothing to stop.
            if (coroutineItem != null)
            {
                CoroutineExecutor.StopCoroutine(coroutineItem);
            }
        }

        /// <summary>
        /// The do-while waits before its first check. Completion therefore comes on the first poll,
        /// two or more seconds after Run, that finds the game ready.
        /// </summary>
        private IEnumerator WaitForSeconds(int seconds)
        {
            do
            {
                yield return new UnityEngine.WaitForSeconds( seconds );
            } while ( !IsReady() );

            OnComplete.Dispatch();
        }

        private bool IsReady()
        {
            return globalViewModel.GameInitialized;
        }
    }   
}
