/*
 * Base model that holds an OnChange callback. Uninit clears it once, before the Uninitable base
 * marks the object uninited.
 */
using System;
using FenbeVex.Core.Social.Common.Utils;

namespace FenbeVex.Core.Social.Common.Models
{
    public abstract class AbstractModel : Uninitable, IDynamicModel
    {
        protected AbstractModel() : base() { }

        public Action<IDelayedModel> OnChange { get; set; }


        public override void Uninit()
        {
            if (Uninited) return;

            OnChange = null;

            base.Uninit();
        }
    }
}
