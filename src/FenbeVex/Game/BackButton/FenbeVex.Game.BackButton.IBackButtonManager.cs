/*
 * Back button handling with paired Init and Uninit calls.
 */
namespace FenbeVex.Game.BackButton
{
    public interface IBackButtonManager
    {
        void Init();
        void Uninit();
    }
}
