/*
 * Runs a waves model wave by wave. Start stores the model and view template, then calls NextWave.
 * NextWave clears the group view and asks the model for the next wave. It raises OnFinish when
 * none remains, or otherwise adds a view and controller for each pin. A pin's finish removes its
 * view and reports its index to the wave. The wave's finish calls NextWave again, so waves chain
 * until GetNext returns null.
 */
using System;
using FenbeVex.Game.DynamicPins;
using FenbeVex.Game.DynamicPins.FinitePin;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomancePinFlowController
    {
        public event Action OnFinish;

        [Inject]
        private IPinGroupView groupView;

        [Inject]
        private IResourceManager resourceManager;
        
        private IPinWavesModel<ISimpleFinitePinModel> wavesModel;
        private IPinWave<ISimpleFinitePinModel> currentWave;
        private string pinTemplatePath;

        public void Start(IPinWavesModel<ISimpleFinitePinModel> wavesModel, string pinTemplatePath)
        {
            this.wavesModel = wavesModel;
            this.pinTemplatePath = pinTemplatePath;
            NextWave();
        }

        public void Dispose()
        {
            if (currentWave != null)
            {
                // Unsubscribing stops a later wave finish from starting a new wave after disposal.
                currentWave.OnWaveFinish -= NextWave;
            }

            currentWave = null;
            // Drops all external listeners, so nothing is notified after disposal.
            OnFinish = null;
            groupView.RemoveAll();
        }

        private void NextWave()
        {
            // Detaching the previous wave keeps it from calling NextWave a second time.
            if (currentWave != null)
            {
                currentWave.OnWaveFinish -= NextWave;
            }

            groupView.RemoveAll();
            
            var wave = wavesModel.GetNext();

            if (wave == null)
            {
                OnFinish.Dispatch();
                return;
            }

            currentWave = wave;
            wave.OnWaveFinish += NextWave;

            var index = 0;
            
            foreach (var pinModel in wave.PinModels)
            {
                var pinView = CreatePinView();
                var controller = new SimpleFinitePinController();
                controller.Init(pinView, pinModel);

                // A per-iteration copy, so each handler captures its own index. With four pins the
                // handlers report 0 to 3, matching the wave's flag array.
                var currentPinIndex = index;
                
                pinModel.OnFinish += () =>
                {
                    groupView.RemoveItem(pinView);
                    wave.FinishItem(currentPinIndex);
                };
                
                groupView.AddItem(pinView);

                index++;
            }
        }

        private ISimpleFinitePinView CreatePinView()
        {
            // The prefab is loaded for every pin view created.
            var viewPrefab = resourceManager.Load<SimpleFinitePinView>(pinTemplatePath);
            var view = UnityEngine.Object.Instantiate(viewPrefab);
            return view;
        }
    }
}
