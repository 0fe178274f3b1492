using System;
using UnityEngine;

namespace FenbeVex.Core.Social.Common.Service
{
    /// <summary>
    /// Service base with a one-shot ready flag; OnReady listeners are dropped after it fires.
    /// </summary>
    public abstract class AbstractService : IService
    {
        public bool Ready { get; private set; }

        public event Action OnReady;

        protected AbstractService() { }

        protected void SetReady()
        {
            // A second call only logs, so OnReady runs at most once per service.
            if (!Ready)
            {
                Ready = true;
                Debug.Log("[" + GetType().Name + "] " + "Ready!");

                if (OnReady != null)
                    OnReady();
                OnReady = null;
            }
            else
            {
                Debug.Log("[" + GetType().Name + "] " + "Already ready!");
            }
        }
    }
}
