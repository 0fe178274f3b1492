/*
 * Model with a one-shot readiness signal: a subclass calls SetReady once its data is in, which
 * fires the OnReady listeners and then drops them. Uninit resets readiness so the signal can fire
 * again.
 */
using System;
using UnityEngine;

namespace FenbeVex.Core.Social.Common.Models
{
    public class AbstractDelayedModel : AbstractModel, IDelayedModel
    {
        public event Action OnReady;

        public bool IsUpdating { get; protected set; }

        public bool Ready { get; protected set; }

        public AbstractDelayedModel() { }

        /// <summary>
        /// Ready and the listeners are reset on every call, because the guard against a repeated
        /// call is in the base Uninit.
        /// </summary>
        public override void Uninit()
        {
            Ready = false;
            OnReady = null;

            base.Uninit();
        }

        protected void SetReady()
        {
            if (!Ready)
            {
                Ready = true;
                IsUpdating = false;

                Debug.Log("[" + GetType().Name + "] " + "Ready");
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
