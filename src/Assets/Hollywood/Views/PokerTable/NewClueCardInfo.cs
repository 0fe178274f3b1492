/*
 * Shows or hides a clue card together with its Animator. Init caches the Animator and starts the
 * object hidden, and CheckToShow later switches both the object's active state and the Animator
 * from one flag.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;

namespace Assets.Hollywood.Views.PokerTable
{
    public class NewClueCardInfo : UIView
    {
        Animator ani;

        [Inject] IResourceUtils util;
        [Inject] ICheckpointModel checkpoints;
        [Inject] IGameResourceModel resModel;
        [Inject] IGameResourceCollection resourcesConfig;
        [Inject] IScenesManager scenesManager;
        [Inject] IEventManager eventManager;

        [Inject]
        UnityEngine.ILogger logger;

        public override void Init()
        {
            base.Init();
            ani = GetComponent<Animator>();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The object is activated before the Animator is enabled, so when hasClues is true the
        /// animation starts on an object that is already visible; false hides the card and stops
        /// the animation.
        /// </summary>
        public void CheckToShow(bool hasClues)
        {
            Show(hasClues);
            ShowAnimation(hasClues);
        }

        void Show(bool value)
        {
            gameObject.SetActive(value);
        }

        void ShowAnimation(bool value)
        {
            ani.enabled = value;
        }
    }
}
