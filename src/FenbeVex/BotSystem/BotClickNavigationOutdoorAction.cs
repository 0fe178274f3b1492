/*
 * Behavior-tree action node that looks for an outdoor door with an available quest and reports
 * whether one was found. After waiting delay seconds it gathers every DoorView in the scene and
 * drops those with no location or in the excluded fake park location. It then keeps doors whose
 * quest exists, is flagged, is not locked and whose wait timer has passed by the injected time
 * provider. Story quests take priority, and a non-story door is chosen only when no story door
 * qualifies. The node succeeds when a door was chosen and fails otherwise, then waits delay again
 * and dispatches the state.
 */
using System;
using System.Collections;
using Hollywood.Views.LocationSystem;
using FenbeVex.BehaviorTree;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    [Node(false, "Bot/Action/Click Navigation Outdoor Action")]
    public class BotClickNavigationOutdoorAction : ActionNode
    {
        [Inject]
        private ITimeProvider timeProvider;

        protected override IEnumerator RunWithDelay(Action<BehaviorState> completeEvent)
        {
            yield return new WaitForSeconds(delay);

            Component targetView = null;

            DoorView[] doors = FindObjectsOfType<DoorView>();

            doors = doors.FindAll(x => x.Location != null && x.Location.name != "WisteriaLaneCDS_FakePark").ToArray();

            if (doors.Length > 0)
            {
                DoorView[] questDoors = doors.FindAll(x => x.MyQyest != null && x.HasQuest && x.CurrentState != PinState.Locked && x.MyQyest.IsWaitTimerOver(this.timeProvider)).ToArray();

                if (questDoors.Length > 0)
                {
                    DoorView[] storyDoors = questDoors.FindAll(x => x.MyQyest.config.type == QuestTypeEnum.Story).ToArray();

                    if (storyDoors.Length > 0)
                    {
                        targetView = this.SelectRandom(storyDoors);
                    }
                    else
                    {
                        DoorView[] restDoors = questDoors.FindAll(x => x.MyQyest.config.type != QuestTypeEnum.Story).ToArray();
                        
                        if (restDoors.Length > 0)
                        {
                            targetView = this.SelectRandom(restDoors);
                        }
                    }
                }
            }

            if (targetView != null)
            {
                State = BehaviorState.Succeded;
            }
            else
            {
                State = BehaviorState.Failed;
            }
            
            yield return new WaitForSeconds(delay);

            completeEvent.Dispatch(State);
        }
    }
}
