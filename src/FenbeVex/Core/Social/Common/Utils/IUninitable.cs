/*
 * Declares an Uninit call and an Uninited flag.
 */
namespace FenbeVex.Core.Social.Common.Utils
{
   public interface IUninitable
   {
      bool Uninited { get; }

      void Uninit();
   }
}
