/*
 * Declares a service with a Ready flag and an OnReady event.
 */
using System;

namespace FenbeVex.Core.Social.Common.Service
{
   public interface IService
   {
      bool Ready { get; }

      event Action OnReady;
   }
}
