/*
 * Starts a player-induced scene switch. Execute first records the target scene as the last quest
 * scene through the command executor. It then passes the switch parameters to the game
 * controller's OpenScene coroutine, which CoroutineExecutor runs.
 */
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.Game;
using FenbeVex.Controller;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;
using FenbeVex.Controllers.Commands;
using FenbeVex.Controllers.Commands.Quests;

namespace Assets.FenbeVex.Game.QuestSystem.Utilities.Visual.Behaviours
{
    public class RequestLoadSceneBehaviour : Injectable
    {
        [Inject]
        ICommandExecutor commandExecutor;
        [Inject]
        IGameController gameController;

        string sceneName;
        /// <summary>
        /// Optional; a null value is copied unchanged into the switch parameters, like door.
        /// </summary>
        float? cameraX;
        LocationConfig door;

        public RequestLoadSceneBehaviour(string sceneName, float? cameraX = null, LocationConfig door = null)
        {
            this.sceneName = sceneName;
            this.cameraX = cameraX;
            this.door = door;
        }

        public void Execute()
        {
            var parms = new SceneSwitchParams(SceneSwitchType.PlayerInduced);
            parms.sceneName = sceneName;
            parms.cameraX = cameraX;
            parms.reload = false;
            parms.door = door;
            // This runs before the coroutine starts, so the last-scene record is set even though
            // the load itself finishes later.
            commandExecutor.Execute(new QuestSetLastSceneCommand(parms.sceneName));
            CoroutineExecutor.StartCoroutine(gameController.OpenScene(parms));
        }

    }

}
