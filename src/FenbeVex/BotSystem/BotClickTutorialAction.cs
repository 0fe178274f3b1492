/*
 * Behavior-tree action node that follows the tutorial highlight by finding an active particle
 * effect and using the control on its parent. Checks run in order: a UIView with a button, then a
 * Button, then a Toggle. The first active particle whose parent has any of these gets a simulated
 * click or a flipped toggle, and the search stops. Particles whose parent has none of them are
 * passed over. The node succeeds when something was used and dispatches the state after another
 * delay.
 */
using System;
using System.Collections;
using Hollywood.Views.FTUE;
using FenbeVex.BehaviorTree;
using FenbeVex.UI;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.BotSystem
{
    [Node(false, "Bot/Action/Click Tutorial Action")]
    public class BotClickTutorialAction : ActionNode
    {
        protected override IEnumerator RunWithDelay(Action<BehaviorState> completeEvent)
        {
            yield return new WaitForSeconds(delay);

            Component targetView = null;

            // find and click particles
            ParticlesView[] particles = FindObjectsOfType<ParticlesView>();
            foreach (ParticlesView particle in particles)
            {
                if (particle.isActiveAndEnabled)
                {
                    Transform parentTransform = particle.transform.parent;

                    // A UIView wins over a plain Button on the same parent, and the UIView's own
                    // button object is the one clicked.
                    UIView uiView = parentTransform.GetComponent<UIView>();
                    if (uiView != null && uiView.button != null)
                    {
                        this.SimulateOnClick(uiView.button.gameObject);
                        targetView = uiView;
                        break;
                    }

                    Button uiViewButton = parentTransform.GetComponent<Button>();
                    if(uiViewButton != null)
                    {
                        this.SimulateOnClick(uiViewButton.gameObject);
                        targetView = uiViewButton;
                        break;
                    }

                    Toggle uiViewToggle = parentTransform.GetComponent<Toggle>();
                    if(uiViewToggle != null)
                    {
                        // The highlighted map toggle is not tapped; the search stops here and the
                        // node completes without a target.
                        if(uiViewToggle.gameObject.name == "MapButton")
                            break;
                        
                        // Toggles are flipped directly rather than clicked, so a toggle that is on
                        // ends up off.
                        uiViewToggle.isOn = !uiViewToggle.isOn;
                        targetView = uiViewToggle;
                        break;
                    }
                }
            }

            // Failed covers no active particles, no matching control, and the map toggle case.
            if (targetView != null)
            {
                State = BehaviorState.Succeded;
            }
            else
            {
                State = BehaviorState.Failed;
            }
            
            yield return new WaitForSeconds(delay);

            completeEvent.Dispatch(State);
        }
    }
}
