/*
 * Tutorial step that points the player at the career access point pin for the quest's career. It
 * applies while a career start-job click quest is Accepted and no career jobs view, global map,
 * ringing phone or conversation is showing. When the pin is found, isActive also tweens the camera
 * to it, so each positive check moves the camera. The step blocks input, shows a finger tap and
 * uses the right-hand helper text sidebar.
 */
namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    using Hollywood.Views.PlayerImageViews;
    using FenbeVex.Configs;
    using FenbeVex.Game.QuestSystem.Utilities;
    using FenbeVex.IoC;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.SceneSystem;
    using FenbeVex.Utilities;
    using System;
    using UnityEngine;

    public class TutorialHelperStateClickCareerItem : TutorialHelperState
    {
        [Inject]
        private ICameraManager cameraManager;

        public TutorialHelperStateClickCareerItem()
        {
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors) => 
            quest.config.tutorialQuestTexts.clickPinsButton;

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) => 
            true;

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            if (((sensors.quest.config.goalType == QuestGoalType.ClickUI) && sensors.quest.config.IsCareerStartJobTutorial()) && ((sensors.quest.State == QuestStateEnum.Accepted) && ((!sensors.viewModel.CareerJobsViewIsOpen && !sensors.viewModel.GlobalMapShown) && (!sensors.viewModel.quests.PhoneIsRinging && !sensors.viewModel.quests.ConversationShown))))
            {
                // Every CareerAccessPointPin in the scene is searched; the first whose CareerType
                // equals the quest's careerType becomes the target.
                CareerAccessPointPin[] source = UnityEngine.Object.FindObjectsOfType<CareerAccessPointPin>();
                CareerAccessPointPin pin = source.Find<CareerAccessPointPin>(t => t.CareerType == sensors.quest.config.careerType, null);
                if (pin != null)
                {
                    targetObject = pin.transform as RectTransform;
                }
                if (targetObject != null)
                {
                    this.cameraManager.TweenCameraTo(targetObject.position.x, true, null);
                    return true;
                }
            }
            // Reached when a condition fails or no matching pin exists; the out value is cleared
            // again.
            targetObject = null;
            return false;
        }

        public override bool ShouldBlockInput(TutorialStateSensors sensors) => 
            true;

        public override bool ShouldUseRightHelperTextSidebar(TutorialStateSensors sensors) => 
            true;
    }
}
