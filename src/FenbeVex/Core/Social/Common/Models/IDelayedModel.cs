/*
 * Declares a model that becomes ready later, with IsUpdating and Ready flags and an OnReady event.
 */
using FenbeVex.Core.Social.Common.Utils;
using System;

namespace FenbeVex.Core.Social.Common.Models
{
   public interface IDelayedModel
   {
      event Action OnReady;

      bool IsUpdating { get; }

      bool Ready { get; }
   }
}
