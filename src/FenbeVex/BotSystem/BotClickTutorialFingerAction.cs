/*
 * Behavior-tree action that performs the click the tutorial finger pointer asks for. Once no scene
 * is loading, it needs a visible pointer with a target and an enabled camera. It then clicks the
 * first match in this order: a visible StandardPopUp, the target's UIView button, a Button on the
 * target or on one of its direct children, a Toggle on the target (flipped), or a Button on the
 * target's parent. The node succeeds if anything was clicked and fails otherwise, then reports its
 * state after one more delay. The extension class beside it provides the pointer-click simulation
 * and a random UIView click for other nodes.
 */
namespace FenbeVex.BotSystem
{
    using System.Collections;
    using Core.UI;
    using Hollywood.Views.FTUE;
    using FenbeVex.BehaviorTree;
    using FenbeVex.IoC;
    using FenbeVex.SceneSystem;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using NodeEditorFramework;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [Node(false, "Bot/Action/Click Tutorial Finger Action")]
    public class BotClickTutorialFingerAction : ActionNode
    {
        [Inject]
        private CameraView cameraView;

        [Inject]
        private IScenesManager scenesManager;

        private Camera mainCamera;

        public override void Init()
        {
            base.Init();
            // The camera has to be enabled later for the node to act, so disabling it makes the
            // node fail.
            this.mainCamera = this.cameraView.GetComponent<Camera>();
        }

        protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
        {
            // The scene-loading flag is polled once every node delay, and one more delay passes
            // after loading ends before the scene is searched.
            while (this.scenesManager.SceneLoading)
            {
                yield return new WaitForSeconds(this.delay);
            }

            yield return new WaitForSeconds(this.delay);
            Component result = null;

            var tutorialClickController = FindObjectOfType<FingerPointerView>();

            // If any of these checks fails, result stays null and the node reports Failed.
            if (tutorialClickController != null && tutorialClickController.isActiveAndEnabled &&
                tutorialClickController.TargetObject != null && this.mainCamera.enabled)
            {
                var popup = FindObjectOfType<PopupView>();
                // A popup takes priority over the finger target. FindObjectOfType returns a single
                // PopupView, so if that one is not a StandardPopUp the finger target is used
                // instead.
                if (popup != null && popup.isActiveAndEnabled && popup is StandardPopUp)
                {
                    popup.OnClick();
                    result = popup;
                }

                // This uses Unity's Component bool conversion, which is false for null and for
                // destroyed objects.
                if (!result)
                {
                    var targetObject = tutorialClickController.TargetObject;

                    var uiView = targetObject.GetComponent<UIView>();
                    if (uiView != null && uiView.button != null)
                    {
                        this.SimulateOnClick(uiView.button.gameObject);
                        result = uiView;
                    }
                    else
                    {
                        var button = targetObject.GetComponent<Button>();
                        
                        if (button == null)
                        {
                            // Only direct children are scanned, in sibling order, and the first
                            // Button found is used.
                            foreach (Transform tr in targetObject.transform)
                            {
                                button = tr.GetComponent<Button>();
                                if (button != null)
                                {
                                    break;
                                }
                            }
                        }

                        if (button != null)
                        {
                            this.SimulateOnClick(button.gameObject);
                            result = button;
                        }
                        else
                        {
                            var toggle = targetObject.GetComponent<Toggle>();
                            if (toggle != null)
                            {
                                // A Toggle with this exact name is not clicked; the node fails and
                                // completes at once.
                                if (toggle.gameObject.name == "MapButton")
                                {
                                    this.State = BehaviorState.Failed;
                                    completeEvent.Dispatch(this.State);
                                    yield break;
                                }

                                // The toggle is flipped by setting isOn directly rather than
                                // through a pointer event.
                                toggle.isOn = !toggle.isOn;
                                result = toggle;
                            }
                        }

                        // The parent's Button is the last resort, tried only when the target has
                        // no matching UIView button, Button or Toggle.
                        if (result == null)
                        {
                            // Oldest and dirty fix at all
                            var parent = targetObject.transform.parent;
                            if (parent != null)
                            {
                                button = parent.GetComponent<Button>();
                                if (button != null)
                                {
                                    this.SimulateOnClick(button.gameObject);
                                    result = button;
                                }
                            }
                        }
                    }
                }
            }

            if (result != null)
            {
                this.State = BehaviorState.Succeded;
            }
            else
            {
                this.State = BehaviorState.Failed;
            }

            
            // Both outcomes wait one more delay before reporting, but the early failure above
            // reports without this wait.
            yield return new WaitForSeconds(delay);
            
            completeEvent.Dispatch(this.State);
        }
    }

    public static class BotBehaviorExtentions
    {
        /// <summary>
        /// The node parameter only enables extension-call syntax. ExecuteEvents.Execute sends the
        /// click only to handlers on this exact object and does not bubble to its parents.
        /// </summary>
        public static void SimulateOnClick(this ActionNode node, GameObject gameObject)
        {
            var pointer = new PointerEventData(EventSystem.current); // pointer event for Execute
            ExecuteEvents.Execute(gameObject, pointer, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so three views give an index of 0, 1
        /// or 2. An empty array returns null without clicking. The chosen view's button is read
        /// directly, so every view passed in needs a button.
        /// </summary>
        public static UIView SelectRandom(this ActionNode node, UIView[] views)
        {
            if (views.Length > 0)
            {
                var selectedIndex = Random.Range(0, views.Length);
                var selectedView = views[selectedIndex];

                node.SimulateOnClick(selectedView.button.gameObject);

                return selectedView;
            }

            return null;
        }
    }
}
