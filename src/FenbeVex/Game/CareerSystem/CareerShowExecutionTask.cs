/*
 * Shows the execution popup for a career job, then moves the player to the career's office
 * location. Run loads a popup prefab chosen by JobType, places it on the UI canvas and fills in
 * the title and description, so these must be set before Run. When the view reports the start, its
 * animation plays. When it reports done, the view moves onto the loading panel and the office
 * scene opens. Two seconds after that location is reached, the wait task is disposed and the popup
 * hidden.
 */
namespace FenbeVex.Game.CareerSystem
{
    using System;
    using LocationSystem;
    using Patterns;
    using ResourcesEngine;
    using Hollywood.Views.CareerViews;
    using IoC;
    using UI;
    using Utilities;

    public class CareerShowExecutionTask : ISimpleTask, Injectable, ICareerShowExecutionTask
    {
        public string JobTitle { private get; set; }

        public string JobDescription { private get; set; }

        public CareerType JobType { private get; set; }
        
        private const string JournalismExecutionPopupPrefab = "Hollywood/Views/CareerViews/CareerExecutionJournalismView" ;
        private const string PhotographyExecutionPopupPrefab = "Hollywood/Views/CareerViews/CareerExecutionPhotographyView" ;
        private const string FashionExecutionPopupPrefab = "Hollywood/Views/CareerViews/CareerExecutionFashionView" ;

        [Inject]
        private IResourceManager resourceManager;
        
        [Inject]
        private PopUpManager popUpManager;
        
        [Inject]
        private IWaitForLocationTask waitForLocationTask;

        [Inject] private ICareerModel careerModel;

        [Inject]
        private IGameController gameController;

        [Inject]
        private LoadingPanelView loadingPanelView;

        [Inject]
        private UICanvasView canvasView;

        private CareerExecutionTaskView view;

        public void Run(Action onComplete)
        {
            var prefab = resourceManager.Load<CareerExecutionTaskView>(ResolvePrefab(JobType));
            
            view = UnityEngine.Object.Instantiate( prefab, canvasView.transform );

            popUpManager.ShowInstance( view );

            view.SetJobTitle( JobTitle );
            view.SetJobDescription( JobDescription );
            view.OnExecutionStart += ViewOnOnExecutionStart;
            view.OnExecutionDone += ViewOnOnExecutionDone;
        }

        private void ViewOnOnExecutionStart()
        {
            view.PlayExecutionAnimation();
        }

        private void ViewOnOnExecutionDone()
        {
            NavigateToOffice();
        }

        private void NavigateToOffice()
        {
            // Passing false keeps the popup's local position, rotation and scale relative to the
            // new parent, the loading panel.
            view.transform.SetParent( loadingPanelView.transform, false );
            
            // The scene name comes from the career config's office location, and the wait task
            // compares against that same location config.
            var locationSwitchParams = new SceneSwitchParams( SceneSwitchType.PlayerInduced );
            var locationConfig = careerModel.GetCareerConfig().OfficeLocation;
            locationSwitchParams.sceneName = locationConfig.SceneName;
            CoroutineExecutor.StartCoroutine( gameController.OpenScene( locationSwitchParams ) );

            waitForLocationTask.LocationConfig = locationConfig;
            // This callback runs once the loaded scene's config matches the office location.
            waitForLocationTask.Run( () =>
            {
                CoroutineExecutor.StartCoroutine( WaitForSeconds() );
            } );
        }

        private System.Collections.IEnumerator WaitForSeconds()
        {
            // Keeps the popup up for two seconds after arrival before the wait task is disposed
            // and the popup hidden.
            yield return new UnityEngine.WaitForSeconds( 2 );
            waitForLocationTask.Dispose();
            popUpManager.Hide<CareerExecutionTaskView>();
        }

        /// <summary>
        /// Maps each of the three career types to its popup prefab path; any other value throws
        /// InvalidCastException.
        /// </summary>
        private static string ResolvePrefab(CareerType type)
        {
            switch ( type )
            {
                case CareerType.Journalism:
                    return JournalismExecutionPopupPrefab;
                case CareerType.Photography:
                    return PhotographyExecutionPopupPrefab;
                case CareerType.Fashion:
                    return FashionExecutionPopupPrefab;

                default:
                    throw new InvalidCastException( "Unexpected type: " + type );
            }
        }
    }    
}
