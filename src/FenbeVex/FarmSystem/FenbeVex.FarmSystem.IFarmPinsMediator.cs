/*
 * Mediator that takes a list of farm pin views and tries to create pin controllers for them.
 */
using Hollywood.Views.FarmViews;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public interface IFarmPinsMediator: IMediator, Injectable, IController
    {
        void TrytoCreatePinControllers(IList<IFarmPinView> farmPinViews);
    }
}
