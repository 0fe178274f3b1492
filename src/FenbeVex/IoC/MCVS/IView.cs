/*
 * Declares a view whose OnDestroyed event passes a View.
 */
using System;

namespace FenbeVex.IoC.MCVS
{
    public interface IView
    {
        event Action<View> OnDestroyed;
    }
}
