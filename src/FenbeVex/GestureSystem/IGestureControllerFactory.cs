/*
 * Declares an injectable factory that builds a gesture controller from a gesture pin view and its
 * model.
 */
using Hollywood.Views.GestureViews;
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.GestureSystem
{
    public interface IGestureControllerFactory : IFactory, Injectable
    {
        IGestureController Create(IGesturePinView view, IGesturePinModel model);
    }
}
