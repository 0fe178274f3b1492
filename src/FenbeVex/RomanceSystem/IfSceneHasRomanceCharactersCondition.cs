/*
 * Finds the romance characters that can be met at a location and stores their ids on the
 * blackboard. Each check builds a new RomanceCharactersToMeetHelper, fills its dependencies
 * through the container, and asks it for the ids at the given location. The condition passes when
 * that list is non-empty.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IfSceneHasRomanceCharactersCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<List<string>> saveCharacterIdsToMeetAs;
        [BlackboardOnly]
        public BBParameter<string> locationId;

        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private IContainer container;

        protected override string info
        {
            get
            {
                return $"{this.locationId} has romance characters and save characters as {this.saveCharacterIdsToMeetAs}";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharactersToMeetHelper helper = new RomanceCharactersToMeetHelper();
            // Get is called only after the container has injected the helper.
            this.container.Inject(helper);
            
            // The list is written on every check, including when it is empty and the condition
            // fails.
            this.saveCharacterIdsToMeetAs.value = helper.Get(this.locationId.value);

            return this.saveCharacterIdsToMeetAs.value.Count > 0;
        }
    }
}
