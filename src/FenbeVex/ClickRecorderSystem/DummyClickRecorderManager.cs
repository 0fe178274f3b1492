/*
 * Recorder manager whose every call returns at once without recording, loading or replaying.
 */
namespace FenbeVex.ClickRecorderSystem
{
    public class DummyClickRecorderManager : IClickRecorderManager
    {
        public void Init()
        {
        }

        public void Uninit()
        {
        }

        public void PlayRecordItem(int startTime)
        {
        }
    }
}
