/*
 * Two selector nodes that share the same pre-step before choosing a child. They wait until no
 * scene is loading, then wait until each TransitionView found at Init is no longer visible,
 * checking each view in turn. The two classes differ only in their node-menu path.
 */
namespace FenbeVex.BotSystem
{
    using System.Collections;
    using FenbeVex.BehaviorTree;
    using FenbeVex.IoC;
    using FenbeVex.SceneSystem;
    using FenbeVex.UI;
    using NodeEditorFramework;
    using UnityEngine;

    [Node(false, "Bot/Selector/Main Selector")]
    public class BotMainSelector : SelectorNode
    {
        [Inject]
        private IScenesManager scenesManager;
        
        private TransitionView[] transitionViews;
        public override void Init()
        {
            // This is a snapshot taken once, so transition views created after Init are not waited
            // on.
            this.transitionViews = FindObjectsOfType<TransitionView>();
        }

        protected override IEnumerator CustomOperation()
        {
            while (this.scenesManager.SceneLoading)
            {
                // WaitForSeconds(0) resumes on a later frame, so the loop polls about once per
                // frame.
                yield return new WaitForSeconds(0f);
            }

            foreach (var transition in this.transitionViews)
            {
                // Destroyed views compare equal to null in Unity, so the wait on a removed view
                // ends instead of throwing.
                while (transition != null && transition.IsVisible)
                {
                    yield return new WaitForSeconds(0f);
                }
            }
        }
    }

    [Node(false, "Bot/Selector/Second Selector")]
    public class BotSecondSelector : SelectorNode
    {
        [Inject]
        private IScenesManager scenesManager;

        private TransitionView[] transitionViews;
        public override void Init()
        {
            // Like the main selector, this caches the transition views only once, at Init.
            this.transitionViews = FindObjectsOfType<TransitionView>();
        }

        protected override IEnumerator CustomOperation()
        {
            while (this.scenesManager.SceneLoading)
            {
                yield return new WaitForSeconds(0f);
            }
            
            foreach (var transition in transitionViews)
            {
                while (transition!= null && transition.IsVisible)
                {
                    yield return new WaitForSeconds(0f);
                }
            }
        }
    }
}
