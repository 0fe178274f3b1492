/*
 * Maps a 0-to-1 progress value onto a start-to-finish range and passes the result to onProgress.
 */
using System;

namespace FenbeVex.Utilities.Tweening
{
    public class TweenTask
    {
        public float startValue;
        public float finishValue;
        public Action<float> onProgress;

        private float delta;

        public TweenTask(float startValue, float finishValue, Action<float> onProgress)
        {
            this.startValue = startValue;
            this.finishValue = finishValue;
            this.onProgress = onProgress;

            delta = finishValue - startValue;
        }

        public void OnProgress(float value)
        {
            // delta is fixed in the constructor. Start 10, finish 30 and value 0.25 give 10 + 0.25
            // × 20 = 15.
            Extension.Dispatch(onProgress, startValue + (value * delta));
        }
    }
}
