/*
 * Declares a screen item that raises OnActivate with itself and can be restored or deactivated.
 */
using System;

namespace FenbeVex.Common
{
    public interface IActivatableScreenItem
    {
        event Action<IActivatableScreenItem> OnActivate;
        void Restore();
        void Deactivate();
    }
}
