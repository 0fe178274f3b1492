/*
 * Follows tutorial highlights. For an active ParticlesView, it inspects the parent object and
 * clicks that object's UIView button, or else its Button, or else flips its Toggle, then reports
 * what it acted on. Particles views whose parent has none of these are skipped, and the loop moves
 * on.
 */
using System.Collections;
using Hollywood.Views.FTUE;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FenbeVex.BotSystem
{
    public class BotTutorialCheck : BotCheck
    {
        public BotTutorialCheck()
        {
        }

        public override IEnumerator Check()
        {
            result = null;
            var particlesObjects = Object.FindObjectsOfType<ParticlesView>();
            foreach (var particlesView in particlesObjects)
            {
                if (particlesView.isActiveAndEnabled)
                {
                    // Expects the particles object to have a parent. The order of the three
                    // lookups decides which control wins when a parent has several.
                    var parent = particlesView.transform.parent;
                    var uiView = parent.GetComponent<UIView>();
                    if (uiView != null && uiView.button != null)
                    {
                        SimulateOnClick(uiView.button.gameObject);
                        result = uiView;
                        yield break;
                    }

                    var button = parent.GetComponent<Button>();
                    if (button != null)
                    {
                        SimulateOnClick(button.gameObject);
                        result = button;
                        yield break;
                    }

                    var toggle = parent.GetComponent<Toggle>();
                    if (toggle != null)
                    {
                        // A Toggle named MapButton ends the whole check with no click and no
                        // result, so later particles views are not examined.
                        if (toggle.gameObject.name == "MapButton")
                        {
                            yield break;
                        }

                        toggle.isOn = !toggle.isOn;
                        result = toggle;
                        yield break;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a pointer click through the current EventSystem to the object's click handlers.
        /// </summary>
        private void SimulateOnClick(GameObject gameObject)
        {
            var click = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(gameObject, click, ExecuteEvents.pointerClickHandler);
        }
    }
}
