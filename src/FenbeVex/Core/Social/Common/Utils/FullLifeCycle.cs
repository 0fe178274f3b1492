/*
 * Reversible lifecycle: an object starts uninited, and Init and Uninit act only when they switch
 * state, flipping both flags together so exactly one is true. Verbose is constantly false, so the
 * logs are never written.
 */
using UnityEngine;

namespace FenbeVex.Core.Social.Common.Utils
{
    public abstract class FullLifeCycle : IInitable, IUninitable
    {
        public bool Uninited { get; private set; }

        public bool Inited { get; private set; }

        protected FullLifeCycle() {
            Inited = false;
            Uninited = true;
        }

        protected bool Verbose { get {
            return false;
        } }

        public void Init()
        {
            if (Inited) return;
            Inited = true;
            Uninited = false;

            if (Verbose) Debug.Log("[" + GetType().Name + "] " + "Inited");
        }

        public void Uninit()
        {
            if (Uninited) return;
            Inited = false;
            Uninited = true;

            if (Verbose) Debug.Log("[" + GetType().Name + "] " + "Uninited");
        }
    }
}
