/*
 * Shows a frame rate averaged over each updateInterval and tints an image red, yellow or green by
 * that rate; it turns itself off if either reference is missing.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.Utilities
{
    public class FPSCounter : MonoBehaviour
    {
        [SerializeField] private StandardText fpsText;
        [SerializeField] private Image image;

        // Tracking
        private float accum; // FPS accumulated over the interval
        private int frames; // Frames drawn over the interval
        
        private float timeleft; // Left time for current interval
        
        public float updateInterval = 1f;

        private void Start()
        {
            if (fpsText == null || image == null)
            {
                Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
                enabled = false;
                return;
            }

            // The first reading appears once updateInterval seconds have elapsed.
            timeleft = updateInterval;
        }

        private void Update()
        {
            timeleft -= Time.deltaTime;
            // Adds this frame's rate; at timeScale 1 and deltaTime 1/60 it adds 60, so 60 such
            // frames average to 60 FPS.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;

            // Interval ended - update GUI text and start new interval
            if (timeleft <= 0.0)
            {
                var fps = accum / frames;
                var format = string.Format("{0:F0} FPS", fps);
                fpsText.text = format;

                // Below 11 FPS red, below 21 yellow, otherwise green, all at alpha 0.3.
                if (fps < 11f)
                {
                    image.color = new Color(1f, 0, 0, 0.3f);
                }
                else if (fps < 21f)
                {
                    image.color = new Color(1f, 0.92f, 0.016f, 0.3f);
                }
                else
                {
                    image.color = new Color(0, 1, 0, 0.3f);
                }


                // Resetting all three starts the next averaging window from zero.
                timeleft = updateInterval;
                accum = 0.0f;
                frames = 0;
            }
        }
    }
}
