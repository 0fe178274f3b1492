/*
 * Declares an operation with Complete, Success, Cancelled and ErrorMessage. Its completion handler
 * registration returns an IAct, so calls can be chained.
 */
using FenbeVex.Core.Social.Common.Utils;
using System;

namespace FenbeVex.Core.Social.Common.Acts
{
   public interface IAct : IUninitable
   {
      bool Complete { get; }

      bool Success { get; }

      bool Cancelled { get; }

      string ErrorMessage { get; }

      IAct TriggerOnComplete<T>(Action<T> handler) where T : IAct;
   }
}
