/*
 * Declares a click recorder with paired Init and Uninit calls and playback from an int start time.
 */
using UnityEngine;

namespace FenbeVex.ClickRecorderSystem
{
    public interface IClickRecorderManager
    {
        void Init();
        void Uninit();

        void PlayRecordItem(int startTime);
    }
}
