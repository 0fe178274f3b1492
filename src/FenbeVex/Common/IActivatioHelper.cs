/*
 * Declares a helper that registers and unregisters activatable screen items and toggles their
 * visibility.
 */
namespace FenbeVex.Common
{
    public interface IActivatioHelper
    {
        void RegisterButton(IActivatableScreenItem button);
        void UnregisterButton(IActivatableScreenItem button);
        void SetVisible(bool value);
    }
}
