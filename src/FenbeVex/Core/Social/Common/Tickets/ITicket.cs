/*
 * Declares a ticket with an Active flag, activation callbacks, and Release to give it up.
 */
using System;

namespace FenbeVex.Core.Social.Common.Tickets
{
   public interface ITicket
   {
      Action OnActive { get; set; }

      bool Active { get; }

      void Release();

      void TriggerOnActivation(Action handler);
   }
}
