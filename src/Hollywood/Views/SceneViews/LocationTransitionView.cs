/*
 * Transition screen with a loading panel, a transition panel or a custom prefab. SetData blocks
 * input and resets the loading text. An empty message then shows the loading panel with animated
 * dots; otherwise the transition panel is shown, or a given prefab is instantiated and handed the
 * message. Animate cycles the dots every 0.2 seconds for as long as panelObject is active in the
 * hierarchy.
 */
using System.Collections;
using UnityEngine;
using FenbeVex.UI;

namespace Hollywood.Views.SceneViews
{
    public class LocationTransitionView : TransitionView
    {
        [SerializeField]
        GameObject transitionPanel;
        [SerializeField]
        GameObject loadingPanel;

        [SerializeField]
        public StandardText tipText;

        int dotCounter;

        FenbeVex.Game.TipMessagesSystem.TipMessagesManager tipMessagesManager;

        public override void Init()
        {
            base.Init();
            // A null message selects the plain loading panel, so the view starts in that state.
            SetData(null, null);
        }

        public void SetActive(bool value)
        {
            panelObject.SetActive(value);
            if (value)
            {
                // Each started Animate loop ends by itself once panelObject is no longer active in
                // the hierarchy.
                StartCoroutine(Animate());
            }
        }

        public override void Show()
        {
            base.Show();
            StartCoroutine(Animate());
        }

        public void SetData(string message, GameObject prefab)
        {
            BlockInput(true);
            dotCounter = 0;
            loadingText.text = "Loading...";

            // The description is set even when empty, which clears any text left from a previous
            // call.
            SetDescription(message);
            if (string.IsNullOrEmpty(message))
            {
                transitionPanel.gameObject.SetActive(false);
                loadingPanel.gameObject.SetActive(true);
                StartCoroutine(Animate());
            }
            else
            {
                loadingPanel.gameObject.SetActive(false);
                if (prefab == null)
                {
                    transitionPanel.gameObject.SetActive(true);
                }
                else
                {
                    customPrefabObject = Instantiate(prefab, transform);
                    var view = customPrefabObject.GetComponent<LocationTransitionView>();
                    // The Unity object test means prefabs without a LocationTransitionView keep
                    // their own text.
                    if (view)
                        view.SetDescription(message);
                }
            }
        }

        public void SetDescription(string message)
        {
            descriptionText.text = message;
        }

        private IEnumerator Animate()
        {
            while (panelObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(0.2f);
                
                // dotCounter wraps through 0, 1 and 2; starting at 0 after SetData, the ticks show
                // "Loading.", "Loading..", "Loading..." and then repeat.
                switch (dotCounter)
                {
                    case 0:
                        loadingText.text = "Loading.";
                            break;
                    case 1:
                        loadingText.text = "Loading..";
                        break;
                    case 2:
                        loadingText.text = "Loading...";
                        break;
                }

                dotCounter++;
                if (dotCounter > 2)
                {
                    dotCounter = 0;
                }
            }
        }
    }
}
