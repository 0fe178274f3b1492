/*
 * One-way teardown flag: Uninit marks the object once and later calls return early. It is virtual,
 * so a subclass releases its own state and then calls base.
 */
using UnityEngine;

namespace FenbeVex.Core.Social.Common.Utils
{
    public abstract class Uninitable : IUninitable
    {
        public bool Uninited { get; private set; }

        protected Uninitable()
        {
            Uninited = false;
        }

        protected bool Verbose { get {
            return false;
        } }

        public virtual void Uninit()
        {
            if (Uninited) return;
            Uninited = true;

            if (Verbose) Debug.Log("[" + GetType().Name + "] " + "Uninited");
        }
    }
}
