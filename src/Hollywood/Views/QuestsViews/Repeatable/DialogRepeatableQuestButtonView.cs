/*
 * Dialog button for a repeatable quest that greys its icon and ignores clicks while the quest
 * cannot be activated. SetData stores the character, side and quest, then calls SetActive, which
 * builds and injects an ActivateQuestCommand and reads CanExecute. Every second, UpdateHandler
 * re-reads CanExecute and shows the lock image while the player still lacks required resources.
 * Init must run first, because it records the icon's original material.
 */
using UnityEngine;
using FenbeVex.Utilities;

using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.UI;

using UnityEngine.UI;

using FenbeVex.UI;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.IoC;

namespace Hollywood.Views.QuestsViews.Repeatable
{
    public class DialogRepeatableQuestButtonView : DialogButtonView, IDialogRepeatableButtonView
    {
        [SerializeField]
        private Material greyScaleMaterial;

        private Material originalMaterial;

        [SerializeField]
        private StandardText timerText;
        [SerializeField]
        private Image lockImage;

        [Inject] private ITimeProvider timeProvider;
        [Inject] private IResourceUtils resUtils;
        
        /// <summary>
        /// Gates OnClick; it mirrors the command's CanExecute.
        /// </summary>
        protected bool buttonEnabled;

        ActivateQuestCommand activateCommand ;

        public override void Init()
        {
            base.Init();
            timeProvider.OnSecondUpdate += this.UpdateHandler;

            // Saved so that SetEnabled(true) can restore it after the greyscale material has been
            // applied.
            originalMaterial = icon.material;

            lockImage.gameObject.SetActive(false);
            timerText.gameObject.SetActive(false);
        }

        public override void SetData(FenbeVex.Configs.CharacterConfig character, bool pointerRight, QuestModel quest)
        {
            this.character = character;
            this.pointerRight = pointerRight;
            this.quest = quest;

            SetActive();
        }

        
        private void UpdateHandler(float delta)
        {
            // The command is null until SetActive runs, so earlier ticks only update the lock
            // image.
            if (activateCommand != null) 
            {
                SetEnabled(this.activateCommand.CanExecute);
            }
            lockImage.gameObject.SetActive(!userHasResources());
        }
        

        public override void SetActive()
        {
            base.SetActive();
            // A new command is built on each SetActive and injected before CanExecute is read.
            activateCommand = new ActivateQuestCommand(quest);

            activateCommand.Inject();
            SetEnabled(this.activateCommand.CanExecute);
        }
        
        protected void SetEnabled(bool value)
        {
            buttonEnabled = value;
            icon.material = !value ? this.greyScaleMaterial : this.originalMaterial;
        }

        public override void OnClick()
        {
            if (buttonEnabled)
            {
                base.OnClick();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (timeProvider != null)
            {
                this.timeProvider.OnSecondUpdate -= this.UpdateHandler;
            }
        }

        private bool userHasResources()
        {
            // Lists the resources the player still needs for the Active state; an empty list means
            // none are missing, so the lock is hidden.
            var conditions = this.resUtils.QuestConditionGameResourcesPlayerNeeded(quest, QuestStateEnum.Active);
            var needsAny = conditions.Length > 0;
            return !needsAny;
        }

    }
}
