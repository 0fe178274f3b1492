/*
 * Injectable factory that creates a farm pin controller for a given view.
 */
using Hollywood.Views.FarmViews;
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public interface IFarmPinControllerFactory: IFactory, Injectable
    {
        IFarmPinController CreateObject(IFarmPinView view);
    }
}
