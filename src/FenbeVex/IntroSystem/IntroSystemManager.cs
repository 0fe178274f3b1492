/*
 * Starts the intro by marking it as playing and loading the intro view under the game canvas with
 * its skip button turned off. It then asks the game controller to show the landing page. The skip
 * event only hides the intro view.
 */
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game;
using FenbeVex.UI;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.CheckpointSystem;
using FenbeVex.Controller;

namespace FenbeVex.IntroSystem
{
    public class IntroSystemManager : ISingleton
        , Injectable
        , IManager
    {
        [Inject]
        private GlobalViewModel viewModel;
        [Inject]
        private FenbeVex.ResourcesEngine.IResourceManager resManager;
        [Inject]
        private GameCanvasView gameCanvasView;
        [Inject]
        private IGameController gameController;
        [Inject]
        private FenbeVex.Controller.ICommandExecutor executor;

        public void Init()
        {
            viewModel.IsIntroPlaying = true;

            var introSystemView = resManager.LoadAndInstantiate<Hollywood.Views.IntroSystem.IIntroSystemView>(gameCanvasView.transform, false);
            introSystemView.Init();
            introSystemView.ActiveSkipButton = false;

            // The IntroSequence checkpoint is set to 1 and the playing flag is cleared only when
            // this callback runs; until then IsIntroPlaying stays true.
            gameController.ShowLandingPage(() =>
            {
                executor.Execute(new UpdateCheckpointCommand("IntroSequence", 1));
                viewModel.IsIntroPlaying = false;
            });


            introSystemView.completEvent += () =>
            {

            };

            introSystemView.skipEvent += () =>
            {
                introSystemView.Hide();
            };
        }
    }
}
