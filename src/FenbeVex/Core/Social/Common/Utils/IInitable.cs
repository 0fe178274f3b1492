/*
 * Declares an Init call and an Inited flag.
 */
namespace FenbeVex.Core.Social.Common.Utils
{
   public interface IInitable
   {
      bool Inited { get; }

      void Init();
   }
}
