/*
 * Node task that picks one date at random from those whose location is unlocked and saves its
 * config on the blackboard.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class GetRandomDateAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<RomanceDateConfig> saveDateConfigAs;

        [Inject]
        private LocationModel locationModel;

        protected override string info
        {
            get { return string.Format("Get random date " + saveDateConfigAs); }
        }

        protected override void OnExecute()
        {
            var dates = new List<RomanceDateConfig>();
            // A date is kept only when its location's state is Unlocked, so every other state
            // excludes it.
            foreach (var date in model.DateConfigs.Values)
            {
                var location = locationModel.GetLocationState(date.location);
                if (location.state == LocationState.Unlocked)
                {
                    dates.Add(date);
                }
            }

            var count = dates.Count;
            // When no date is available, the action ends with failure.
            if(count > 0)
            {
                // Unity's integer Random.Range excludes its upper bound, so with three dates idx
                // is 0, 1 or 2, each with equal chance.
                var idx = Random.Range(0, dates.Count);
                var date = dates[idx];

                if (date != null)
                {
                    saveDateConfigAs.value = date;
                    EndAction(true);
                }
            }
            else
            {
                EndAction(false);
            }
        }
    }
}
