/*
 * Attaches a gate indicator prefab to the dialog option view of a character whose milestone is at
 * a gate. OnExecute subscribes to the conversation's hide event, checks the milestone state and
 * builds the name of the option's scene object. OnUpdate then polls the scene for that object and
 * parents a new indicator under it. End unsubscribes and succeeds, and it is reached by finding
 * the object, by an early exit, or by the conversation hiding first.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.DialogEngine;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceAddGateIndicatorToDialogOptionAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        public GameObject gateIndicatorPrefab;

        [Inject]
        private ConversationManager conversationManager;
        private GameObject dialogOptionObject;
        private string dialogOptionObjectName;

        protected override string info
        {
            get { return "Add gate indicator to dialog option for " + character; }
        }

        protected override void OnExecute()
        {
            // These fields are reset on every run so values left by an earlier run of this task
            // neither skip the search nor target the old object.
            dialogOptionObject = null;
            dialogOptionObjectName = null;
            // The subscription comes before the early exits, so every path through End removes a
            // handler that was really added.
            conversationManager.hideEvent += ConversationManagerHideHandler;

            var characterData = model.GetCharacterData(character.value.id);

            if (characterData.milestoneState != RomanceMilestoneState.Gate)
            {
                End();
                return;
            }

            var milestoneConfig = model.GetMilestoneConfig(character.value.id, characterData.milestoneLevel);
            var dialogOption = milestoneConfig.dialogOptionGate;

            if (dialogOption == RomanceDialogOption.None)
            {
                End();
                return;
            }

            // The view is located by a name that carries the enum's numeric value; for example, an
            // option whose value is 2 gives DialogOptionView_OptionTypeNumber_2.
            dialogOptionObjectName = "DialogOptionView_OptionTypeNumber_" + (int)dialogOption;
        }

        protected override void OnUpdate()
        {
            //Note: Find and wait for the object
            if (dialogOptionObjectName != null && !dialogOptionObject)
            {
                // GameObject.Find returns active objects only, so this keeps trying on each update
                // until the option view is shown; after an early exit the name stays null and no
                // search happens.
                dialogOptionObject = GameObject.Find(dialogOptionObjectName);

                if (dialogOptionObject)
                {
                    GameObject.Instantiate(gateIndicatorPrefab, dialogOptionObject.transform);
                    End();
                }
            }
        }

        private void ConversationManagerHideHandler()
        {
            End();
        }

        private void End()
        {
            conversationManager.hideEvent -= ConversationManagerHideHandler;
            EndAction(true);
        }
    }
}
