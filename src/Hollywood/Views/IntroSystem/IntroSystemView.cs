/*
 * Intro screen that reveals a series of text panels one at a time. Each panel is a button whose
 * child StandardText is typed out character by character. The first panel starts when the intro
 * animation calls IntoAnimationCompleteHandler. After that, each click either finishes the panel
 * being typed or, once it is complete, advances clickCouner to the next panel and fires the Click
 * animator trigger. The skip button raises skipEvent, and Hide destroys the view and raises
 * completEvent.
 */
using System;
using System.Collections;
using System.Text;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.IntroSystem
{
    public class IntroSystemView : UIView, IIntroSystemView
    {
        /// <summary>
        /// Higher values type faster. Each step waits 1 - textSpeed seconds, so 0.8 gives 0.2 s per
        /// character and 0 gives a full second.
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        private float textSpeed = 0f;
        
        [SerializeField]
        private Animator animator = null;

        [SerializeField]
        private Button[] buttons = null;

        [SerializeField]
        private ExtendedButton skipButton = null;

        public event Action skipEvent;
        public event Action completEvent;

        /// <summary>
        /// Index of the panel being shown. It also tells a running typing coroutine whether its
        /// panel is still current.
        /// </summary>
        private int clickCouner = 0;

        private string oroginalText = null;

        /// <summary>
        /// True when the current panel is fully shown, so the next click advances. It is false
        /// while typing is in progress.
        /// </summary>
        private bool newTextToBeAssigned = true;

        public bool ActiveSkipButton
        {
            set { skipButton.gameObject.SetActive(value); }
        }

        public override void Init()
        {
            base.Init();
            foreach (var button in buttons)
            {
                button.onClick.AddListener(OnClick);
            }

            // Requires a Canvas on the same object. Overriding sorting lets the intro set its own
            // draw order instead of inheriting it from a parent canvas.
            Canvas canvas = gameObject.GetComponent<Canvas>();
            canvas.overrideSorting = true;
            skipButton.onClick.AddListener(SkipButtonClicked);
        }

        public void SkipButtonClicked()
        {
            skipEvent.Dispatch();
        }

        public override void OnClick()
        {
            if (newTextToBeAssigned)
            {
                clickCouner++;
                PlayText();
                animator.SetTrigger("Click");
            }
            else
            {
                // Setting the flag first makes the running coroutine leave its loop. The full text
                // saved in oroginalText is then restored, so the panel completes at once.
                newTextToBeAssigned = true;
                var uncompletedButton = buttons[clickCouner];
                StandardText standardText = uncompletedButton.GetComponentInChildren<StandardText>();
                standardText.text = oroginalText;
            }
        }

        public override void Hide()
        {
            Destroy(gameObject);
            completEvent.Dispatch();
        }

        public void IntoAnimationCompleteHandler()
        {
            PlayText();
        }

        protected override void OnDestroy()
        {
            foreach (var button in buttons)
            {
                button.onClick.RemoveAllListeners();
            }
            skipButton.onClick.RemoveAllListeners();
        }

        private void PlayText()
        {
            // Past the last panel nothing starts, so further clicks only raise the counter and
            // fire the trigger.
            if (buttons.Length> clickCouner)
            {
                newTextToBeAssigned = false;
                var uncompletedButton = buttons[clickCouner];
                StandardText standardText = uncompletedButton.GetComponentInChildren<StandardText>();
                ContentSizeFitter contentSizeFitter = uncompletedButton.GetComponent<ContentSizeFitter>();
                CoroutineExecutor.StartCoroutine(AssignText(1, standardText, contentSizeFitter), null);
            }
        }

        private IEnumerator AssignText(int speed, StandardText standardText, ContentSizeFitter contentSizeFitter)
        {
            oroginalText = standardText.text;
            var index = clickCouner;

            //wait for layout to be calculated
            yield return new WaitForEndOfFrame();
            
            // disable content size fitter so that we can slowly increase the 'textmeshpro' in the next loop
            contentSizeFitter.enabled = false;
            var text = standardText.text.ToArray();
            standardText.text = string.Empty;
            var i = 0;
            var sb = new StringBuilder();

            
            while (i < text.Length && !newTextToBeAssigned && index == clickCouner)
            {
                var n = Math.Min(speed, text.Length - i);
                sb.Length = 0;
                for (var j = 0; j < n; j++)
                {
                    sb.Append(text[i + j]);
                }

                i += n;
                standardText.text += sb.ToString();
                yield return new WaitForSeconds(1 - textSpeed);
            }

            if (index == clickCouner)
            {
                newTextToBeAssigned = true;
            }
        }
    }
}
