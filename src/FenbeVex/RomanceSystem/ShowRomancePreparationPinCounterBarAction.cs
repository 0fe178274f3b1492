/*
 * Instantiates the preparation pin counter bar under the game canvas and starts it at 0 of 10. It
 * saves the bar's GameObject to the blackboard so later graph nodes can reach it.
 */
using Hollywood.Views.RomanceViews;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class ShowRomancePreparationPinCounterBarAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<UnityEngine.GameObject> savePinBarObjectAs;
        
        [Inject]
        private IResourceManager resManager;
        [Inject]
        private GameCanvasView gameCanvasView;

        protected override string info => $"Show preparation pin counter and save as {savePinBarObjectAs}";

        protected override void OnExecute()
        {
            var view = resManager.LoadAndInstantiate<IRomancePreparationPinCounterBarView>(gameCanvasView.transform);

            // Progress 0 and Total 10 are only the starting display; any later change has to go
            // through the saved GameObject.
            view.SetData(new RomancePreparationPinCounterBarData
            {
                Progress = 0,
                Total = 10
            });

            savePinBarObjectAs.value = view.gameObject;
            EndAction();
        }
    }
}
