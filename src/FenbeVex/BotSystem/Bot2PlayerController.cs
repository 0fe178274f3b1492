/*
 * Runs a bot player. Init loads a BotPlayerView under the given panel, builds a behavior tree from
 * the view's node canvas and leaves the bot inactive, so it must run before Start or Stop. Start
 * turns bot mode on, stores the fast and fail-first flags in the global view model and launches
 * one coroutine that restarts the tree each time it stops running. Stop, also reached through the
 * logger when a message is neither Log nor Warning, turns bot mode off, stops the tree and cancels
 * the coroutine.
 */
namespace FenbeVex.BotSystem
{
    using System.Collections;
    using FenbeVex.BehaviorTree;
    using FenbeVex.Game.ApplicationModels;
    using FenbeVex.IoC;
    using FenbeVex.Logging;
    using FenbeVex.ResourcesEngine;
    using FenbeVex.Utilities;
    using UnityEngine;

    public class Bot2PlayerController : IBotPlayerController
    {
        private BehaviorTreeCanavs behaviorTreeCanavs;

        [Inject]
        private GlobalViewModel viewModel;

        [Inject]
        private IResourceManager resourceManager;

        [Inject]
        private ILogger logger;
        
        private BotPlayerView view;
        
        private bool active;
        private CoroutineExecutor.CoroutineItem botCoroutine;

        public void Init(Transform gameUiPanel)
        {
            this.behaviorTreeCanavs = new BehaviorTreeCanavs();
            this.view = this.resourceManager.LoadAndInstantiate<BotPlayerView>(gameUiPanel, false);

            if (this.view.nodeCanvas != null)
            {
                this.behaviorTreeCanavs.Init(this.view.nodeCanvas);
            }

            // The subscription happens only when the logger's exact runtime type is MZLogger; a
            // subclass fails the GetType comparison and gets no error handling.
            if (this.logger != null && this.logger.GetType() == typeof(MZLogger))
            {
                ((this.logger as MZLogger)).OnMessageAdded += this.HandleError;
            }

            this.Activate(false);
        }

        private void HandleError(string arg1, string arg2, LogType type)
        {
            if (type != LogType.Log && type != LogType.Warning)
            {
                this.Stop();
            }
        }

        private void Activate(bool value)
        {
            // The frame rate is 60 while the bot plays and 30 while it is idle.
            Application.targetFrameRate = !value ? 30 : 60;

            this.viewModel.botMode = value;

            this.view.Active = value;

            this.active = value;

            // Only deactivation touches the tree here; starting it is left to Run.
            if (!this.active)
            {
                this.behaviorTreeCanavs.Stop();
            }
        }

        public void Start(bool fastBot, bool failFirst)
        {
            this.Activate(true);

            this.viewModel.fastBot = fastBot;
            this.viewModel.botFailFirst = failFirst;

            // Normal mode waits 0.5 s between node steps, and fast mode does not wait.
            this.behaviorTreeCanavs.Delay = !fastBot ? 0.5f : 0f;

            // The handle guard keeps repeated Start calls from launching a second loop; Stop
            // clears it so a later Start can launch again.
            if (this.botCoroutine == null)
            {
                this.botCoroutine = CoroutineExecutor.StartCoroutine(this.Run());
            }
        }

        /// <summary>
        /// The outer loop restarts the tree after each finish for as long as the bot is active, and
        /// the inner loop yields one frame at a time while the tree reports Running.
        /// </summary>
        private IEnumerator Run()
        {
            while (this.active)
            {
                this.behaviorTreeCanavs.Start();

                while (this.behaviorTreeCanavs.State == BehaviorTreeState.Running)
                {
                    yield return null;
                }
            }
        }

        public void Stop()
        {
            this.Activate(false);

            // Stopping the coroutine as well as clearing the active flag ends the loop at once,
            // without waiting for the current tree run to finish.
            if (this.botCoroutine != null)
            {
                CoroutineExecutor.StopCoroutine(this.botCoroutine);
                this.botCoroutine = null;
            }
        }
    }
}
