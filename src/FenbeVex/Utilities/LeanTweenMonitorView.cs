/*
 * Once per second writes the number of running LeanTween tweens as "N Tweens" to a text field.
 */
using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.Utilities
{
    public class LeanTweenMonitorView : MonoBehaviour
    {
        [SerializeField] private StandardText tweenText;

        // Tracking
        private const float UPDATE_INTERVAL = 1f;
        private float timeLeft;

        private void Start()
        {
            timeLeft = UPDATE_INTERVAL;
        }

        private void Update()
        {
            // Counts down frame time; at zero the text refreshes and the one-second window
            // restarts.
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0.0)
            {
                var tweensRunning = LeanTween.tweensRunning;
                tweenText.text = tweensRunning + " Tweens";
                timeLeft = UPDATE_INTERVAL;
            }
        }
    }
}
