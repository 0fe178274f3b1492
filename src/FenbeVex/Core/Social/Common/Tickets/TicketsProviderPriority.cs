/*
 * Priority levels spaced by three, from 0 for low to 9 for max.
 */
namespace FenbeVex.Core.Social.Common.Tickets
{
   public enum TicketsProviderPriority
   {
      PRIORITY_LOW = 0,
      PRIORITY_NORMAL = 3,
      PRIORITY_HIGH = 6,
      PRIORITY_MAX = 9
   }
}
