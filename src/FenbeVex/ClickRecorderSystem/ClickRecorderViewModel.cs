/*
 * Recorder state shared between manager and UI: mode, recording in progress, click stopwatch (null
 * until recording starts) and loaded recordings, whose list starts empty.
 */
namespace FenbeVex.ClickRecorderSystem
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using FenbeVex.IoC;

    public class ClickRecorderViewModel : Injectable
    {
        public ClickRecorderState state;
        public RecorderItem currentRecordingItem;
        public Stopwatch stopwatch;
        public List<RecorderItem> savedItems;

        public ClickRecorderViewModel()
        {
            this.savedItems = new List<RecorderItem>();
        }
    }
}
