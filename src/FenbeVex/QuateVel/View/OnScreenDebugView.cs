/*
 * Holds references to debug buttons, a scroll area, a text panel and injected popup and event
 * managers. Its one method, Awake, deactivates the GameObject as soon as the component wakes, so
 * the panel starts hidden.
 */
namespace FenbeVex.QuateVel.View
{
    using FenbeVex.ClickRecorderSystem;
    using FenbeVex.IoC.Events;
    using FenbeVex.IoC.MCVS;
    using FenbeVex.UI;
    using FenbeVex.IoC;
    using UnityEngine;
    using UnityEngine.UI;

    public class OnScreenDebugView: View, Injectable
    {
        public Button debugButton;
        public Button closeButton;
        public Button clearButton;
        public Button pressMeButton;
        public Button exceptionButton;
        public Button recordButton;
        public Button hideButton;
        public Button showButton;
        public RectTransform scrollContent;
        public GameObject textPanel;

        ClickRecorderViewModel clickRecorderModel;

        [SerializeField] Transform buttonPanel;

        [Inject] PopUpManager popupManager;
        [Inject] IEventManager eventManager;

        void Awake()
        {
            gameObject.SetActive(false);
        }
    }
}
