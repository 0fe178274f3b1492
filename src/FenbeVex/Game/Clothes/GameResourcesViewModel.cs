/*
 * Exposes the player's current status, energy, cash and diamond amounts, and raises
 * OnResourcesUpdate whenever the resource system signals a view update. The amounts are not
 * cached: each getter asks the injected resource utilities at the moment it is read. Injection
 * must happen before Init, which subscribes the handler to GameResourceEvent. Dispose removes that
 * subscription. The handler filters events by type, so only UpdateView events reach subscribers of
 * OnResourcesUpdate.
 */
using System;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using Hollywood.Models;
using FenbeVex.Game;

namespace FenbeVex.Game.Clothes
{
    public class GameResourcesViewModel : IDisposable, IGameResourcesViewModel
    {
        public event Action OnResourcesUpdate;
        
        /// <summary>
        /// Each amount getter reads live from resUtils, so listeners of OnResourcesUpdate see fresh
        /// values when they re-read.
        /// </summary>
        public int StatusAmount
        {
            get { return resUtils.GetValue(GameResourceEnum.PlayerImage, false); }
        }
        
        public int EnergyAmount
        {
            get { return resUtils.GetValue(GameResourceEnum.Energy, false); }
        }
        
        public int CashAmount
        {
            get { return resUtils.GetValue(GameResourceEnum.Cash, false); }
        }
        
        public int DiamondAmount
        {
            get { return resUtils.GetValue(GameResourceEnum.Diamonds, false); }
        }
        
        [Inject]
        private IEventManager eventManager;

        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private GlobalModel globalModel;
        
        /// <summary>
        /// Set by Init so a second call does not register the handler twice; Dispose leaves it set,
        /// so Init after Dispose does not subscribe again.
        /// </summary>
        private bool initialized;

        public GameResourcesViewModel()
        {
        }
        
        public void Init()
        {
            if (initialized)
                return;
            
            this.eventManager.AddListener<GameResourceEvent>(new EventDelegate<GameResourceEvent>(this.GameResourceEventHandler));
            initialized = true;
        }

        public void Dispose()
        {
            // The new delegate wraps the same instance and method as the one added in Init, so
            // under C# delegate equality the two compare equal.
            this.eventManager.RemoveListener<GameResourceEvent>(new EventDelegate<GameResourceEvent>(this.GameResourceEventHandler));
        }
        
        private void GameResourceEventHandler(GameResourceEvent e)
        {
            // Other GameResourceEvent types are ignored and do not notify subscribers.
            if (e.type != GameResourceEvent.GameResourceEventType.UpdateView)
                return;
            OnResourcesUpdate.Dispatch();
        }
    }
}
