/*
 * Declares a provider that hands out tickets.
 */
namespace FenbeVex.Core.Social.Common.Tickets
{
   public interface ITicketsProvider
   {
      ITicket GetTicket();
   }
}
