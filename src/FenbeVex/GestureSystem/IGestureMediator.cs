/*
 * Declares a mediator that is initialised with the list of gesture pin views it handles.
 */
using FenbeVex.Patterns;
using System.Collections.Generic;

namespace FenbeVex.GestureSystem
{
    public interface IGestureMediator: IMediator
    {
        void Init(IList<GesturePinView> views);
    }
}
