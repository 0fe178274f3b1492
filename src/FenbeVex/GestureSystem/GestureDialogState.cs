/*
 * Plays a gesture's conversation for the character picked in the idle state, then returns the pin
 * to idle. Enter copies the conversation, the NPC character and the spawn points from the
 * controller's model and view into the injected conversation tasks, then runs them. Exit does
 * nothing.
 */
using Hollywood.Views.FarmViews;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.IoC;
using FenbeVex.Controller;

namespace FenbeVex.GestureSystem
{
    public class GestureDialogState : IState
        , Injectable
        , IController
        , IGestureState
    {
        public GestureDialogState(){ } 
  

        public void Enter(IGestureController controller)
        {
            startConversationTasks.Conversation = controller.Model.Config.conversation;
            startConversationTasks.NPCCharacter = controller.Model.Config.NPCCharacter;
            
            startConversationTasks.NPCSpawnTranform = controller.View.NPCSpawnTranform;
            startConversationTasks.PlayerSpawnPosition = controller.View.PlayerSpawnTransform.position;
             
			// When the conversation completes, relationship points are granted only if it used a
			// resource, with the config's name as the gesture id and the selected character's id.
			// The command is injected first so its own services are set. NextState then wraps the
			// index back to the idle state.
			startConversationTasks.Run(() => { 
                if (startConversationTasks.IsResourceUsedInConversation)
                {
                    var relVal = new GestureCollectCommand(controller.Model.Config.name,
                        controller.Model.SelectedCharacter.id);
                    
                    relVal.Inject();
                    
                    commandExecutor.Execute(relVal);
                }
                
                controller.NextState();//entering the Idle state
			});
        }
        
 
        
 
        public void Exit() {  }

        [Inject]
        private FenbeVex.DialogEngine.IStartConversationTasks startConversationTasks;
        
        [Inject]
        private FenbeVex.Controller.ICommandExecutor commandExecutor;
    }
}
