/*
 * Declares an uninitable model with a settable change callback that takes a delayed model.
 */
using FenbeVex.Core.Social.Common.Utils;
using System;

namespace FenbeVex.Core.Social.Common.Models
{
   public interface IDynamicModel : IUninitable
   {
      Action<IDelayedModel> OnChange { get; set; }
   }
}
