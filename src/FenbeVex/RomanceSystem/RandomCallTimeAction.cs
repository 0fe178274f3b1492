/*
 * Injectable helper, used by CallRomanceCharacterAction, that picks a random delay from the
 * romance config and schedules the next call from the current time.
 */
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RandomCallTimeAction : Injectable
    {
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private IRomanceModel romanceModel;

        public int Get()
        {
            // Without a config the delay is 0, so Set schedules the call for the current
            // timestamp.
            if(romanceModel.Config == null)
            {
                return 0;
            }

            // triggerDateTimes needs at least one entry, and each entry is picked with equal
            // chance.
            var index = Random.Range(0, romanceModel.Config.triggerDateTimes.Length);
            var number = romanceModel.Config.triggerDateTimes[index];
            return number;
        }

        public void Set()
        {
            var time = timeProvider.Timestamp;
            var number = Get();
            // A timestamp of 5000 and a picked delay of 600 give a call timestamp of 5600.
            romanceModel.CallTimestamp = number + time;
        }
    }
}
