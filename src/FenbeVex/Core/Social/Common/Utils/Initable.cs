/*
 * One-way init flag: Init sets Inited once, later calls do nothing, and nothing clears it. Verbose
 * logging is off.
 */
using UnityEngine;

namespace FenbeVex.Core.Social.Common.Utils
{
    public abstract class Initable : IInitable
    {
        public bool Inited { get; private set; }

        protected Initable() { }

        protected bool Verbose { get {
            return false;
        } }

        public void Init()
        {
            if (Inited) return;
            Inited = true;

            if (Verbose) Debug.Log("[" + GetType().Name + "] " + "Inited");
        }
    }
}
