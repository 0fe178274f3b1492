/*
 * Declares a factory for ticket providers, given a max active ticket count and a priority.
 */
namespace FenbeVex.Core.Social.Common.Tickets
{
   public interface ITicketsProvidersFactory
   {
      ITicketsProvider GetTicketsProvider(uint maxActiveTickets, uint priority);
   }
}
