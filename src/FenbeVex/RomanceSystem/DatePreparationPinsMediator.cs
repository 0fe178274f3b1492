/*
 * Shows the date-preparation pins together with a progress bar. Show creates and injects a flow
 * controller and a waves model, and starts the flow with the date pin view template. It then
 * instantiates the bar under the game canvas and seeds it with finished and total counts and the
 * timeout. Each pin finish refreshes the bar. When the controller runs out of waves, it hides
 * everything and forwards OnFinish. Hide relies on the fields that Show sets.
 */
using System;
using Hollywood.Views.RomanceViews;
using FenbeVex.Game.DynamicPins;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class DatePreparationPinsMediator : IDatePreparationPinsMediator
    {
        [Inject]
        private IContainer container;
        
        [Inject]
        private IResourceManager resourceManager;

        [Inject]
        private GameCanvasView gameCanvasView;
        
        private IRomancePreparationPinCounterBarView progressbarView;
        private DatePreparationPinWavesModel wavesModel;
        private RomancePinFlowController controller;
        
        public event Action OnFinish;

        public void Show(string pinsGroup, int secondsLeft)
        {
            controller = new RomancePinFlowController();
            container.Inject(controller);
            // Subscribed before Start, because Start raises OnFinish at once when the model yields
            // no wave.
            controller.OnFinish += () =>
            {
                Hide();
                OnFinish.Dispatch();
            };
            
            // The local copy is stored in the field only after its event is wired.
            var wavesModel = new DatePreparationPinWavesModel();
            container.Inject(wavesModel);
            wavesModel.Init(pinsGroup);
            wavesModel.OnPinFinished += UpdateProgressBar;
            this.wavesModel = wavesModel;
            
            controller.Start(wavesModel, "Hollywood/Views/RomanceViews/DatePinView");
            ShowProgressBar();
            
            // Only this first update carries TimeoutSeconds. UpdateProgressBar sends progress and
            // total only.
            progressbarView.SetData(new RomancePreparationPinCounterBarData
            {
                Progress = wavesModel.FinishedPins,
                Total = wavesModel.TotalPins,
                TimeoutSeconds = secondsLeft
            });
        }

        public void Hide()
        {
            // Disposing the controller removes its pin views and drops its OnFinish listeners.
            controller.Dispose();
            wavesModel.OnPinFinished -= UpdateProgressBar;
            DestroyProgressBar();
        }
        
        private void ShowProgressBar()
        {
            progressbarView = resourceManager.LoadAndInstantiate<IRomancePreparationPinCounterBarView>(
                gameCanvasView.transform, false);
        }

        private void DestroyProgressBar()
        {
            // The early return makes DestroyProgressBar a no-op when no bar exists.
            if (progressbarView == null)
            {
                return;
            }
            
            // Destroys the whole GameObject of the view and then drops the reference.
            UnityEngine.Object.Destroy(progressbarView.gameObject);
            progressbarView = null;
        }

        private void UpdateProgressBar()
        {
            var data = new RomancePreparationPinCounterBarData
            {
                Progress = wavesModel.FinishedPins,
                Total = wavesModel.TotalPins
            };
            progressbarView.SetData(data);
        }
    }
}
