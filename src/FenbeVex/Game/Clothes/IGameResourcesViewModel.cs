/*
 * Declares a disposable view model that exposes four integer resource amounts, an
 * OnResourcesUpdate event and an Init call.
 */
using System;

namespace FenbeVex.Game.Clothes
{
    public interface IGameResourcesViewModel : IDisposable
    {
        event Action OnResourcesUpdate;
        int StatusAmount { get; }
        int EnergyAmount { get; }
        int CashAmount { get; }
        int DiamondAmount { get; }
        void Init();
    }
}
