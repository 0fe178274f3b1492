/*
 * An incoming call alert for quest conversations. Ring marks the quests model as showing a phone
 * conversation and ringing. It works out the caller, from the argument or else from the first
 * dialog whose character is not the player, then shows the caller's name and optional picture and
 * starts the ring sound. The call is answered either by a click or automatically after
 * gameConfig.phoneRingTimeoutSec. Either way, ShowPhoneConversation stops the sound, clears the
 * ringing flag, asks the quests model to open the conversation, and hides the view. The hasQuest
 * and inProgress flags keep the timeout and repeated clicks from answering twice.
 */
using System.Collections;
using FenbeVex.Audio;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Configs = Hollywood.Configs;

namespace Hollywood.Views.DialogSystemViews
{
    public class PhoneView : UIView, IPhoneView
    {
        [SerializeField]
        private RectTransform viewRect;

        [SerializeField]
        private StandardText callingText;

        [SerializeField]
        private Image callingImage;
        
        [Inject] private PopUpManager popUpManager;
        [Inject] private AudioManager audioManager;
        [Inject] private GameConfig gameConfig;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private ILocalizationManager localization;
        [Inject] private Configs.Config globalConfig;
        [Inject] private IResourceManager resourceManager;

        private AnimatedView animatedView;
        private bool inProgress;
        private bool hasQuest;
        /// <summary>
        /// The pending auto-answer coroutine. HideImmediate stops it, and it clears itself when it
        /// finishes.
        /// </summary>
        private CoroutineExecutor.CoroutineItem coroutine;

        public override bool IsVisible
        {
            // The root object stays active while hidden, because only viewRect is toggled.
            // Visibility therefore follows viewRect.
            get { return viewRect.gameObject.activeInHierarchy; }
        }

        public override void Init()
        {
            base.Init();
            animatedView = GetComponent<AnimatedView>();
            // Starts hidden without the hide animation or the sound calls that Hide makes.
            HideImmediate();
        }

        public void Ring(Conversation conversation, CharacterConfig character = null)
        {
            CoroutineExecutor.StartCoroutine(Ringing(conversation, character));
        }

        private IEnumerator Ringing(Conversation conversation, CharacterConfig character = null)
        {
            // The quest state is set before the caller is resolved. If no non-player dialog
            // exists, the coroutine stops here with the flags already set and the view not shown.
            globalViewModel.quests.SetConversationShow(true, ConversationTypeEnum.Phone);
            globalViewModel.quests.PhoneIsRinging = true;
            hasQuest = true;
            gameObject.name = "QuestPhoneView_" + conversation.name;

            if(character == null)
            {
                var dialog = conversation.dialogs.Find(x => x.character != null && !x.character.isPlayer);
                if(dialog == null)
                {
                    yield break;
                }
                character = dialog.character;
            }

            if(callingText != null)
            {
                callingText.text = localization.Get(character.characterName);
            }

            if(callingImage != null)
            {
                // A caller without a phone sprite path gets no picture instead of keeping the
                // previous caller's picture.
                if(character.characterQuestPhoneSpritePath != null)
                {
                    callingImage.sprite = resourceManager.LoadSpriteFromAtlas(character.characterQuestPhoneSpritePath);
                    callingImage.gameObject.SetActive(true);
                }
                else
                {
                    callingImage.gameObject.SetActive(false);
                }
            }

            Show();
            float waitTime = gameConfig.phoneRingTimeoutSec;
            coroutine = CoroutineExecutor.StartCoroutine(AnswerPhoneWithDelay(waitTime));
            // Ringing ends only after the auto-answer wait has finished or been stopped.
            yield return coroutine.coroutine;
        }

        private IEnumerator AnswerPhoneWithDelay(float waitTime)
        {
            // hasQuest is checked before and after the wait. If Hide runs during the wait, it
            // clears the flag and the timeout then does nothing.
            if(!hasQuest) yield break;
            yield return new WaitForSeconds(waitTime);
            if(!hasQuest) yield break;
            // No auto-answer if the call is no longer ringing or a click is already answering it.
            if(globalViewModel.quests.PhoneIsRinging && !inProgress)
            {
                ShowPhoneConversation();
            }
            coroutine = null;
        }

        public override void Show()
        {
            viewRect.gameObject.SetActive(true);
            audioManager.PlaySound(audioManager.Config.phoneCall, true);
            animatedView.playShowAnimation();
        }

        public override void OnClick()
        {
            base.OnClick();
            // inProgress blocks further answers for 3 seconds after a click, and also blocks the
            // timeout for that window.
            if(!inProgress)
            {
                inProgress = true;
                ShowPhoneConversation();
                StartCoroutine(ResetInProgress());
            }
        }

        private IEnumerator ResetInProgress()
        {
            yield return new WaitForSeconds(3f);
            inProgress = false;
        }

        void ShowPhoneConversation()
        {
            audioManager.StopSound(audioManager.Config.phoneCall);
            globalViewModel.quests.SetConversationShow(true, ConversationTypeEnum.Phone);
            globalViewModel.quests.PhoneIsRinging = false;
            // Opening the conversation is requested through the quests model. This view only hides
            // itself afterwards.
            globalViewModel.quests.DispatchOnQuestRingingRequested();
            Hide();
        }

        private void HideImmediate()
        {
            viewRect.gameObject.SetActive(false);
            if(coroutine != null)
            {
                CoroutineExecutor.StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        public override void Hide()
        {
            // Cleared first so a pending timeout exits even before the animation callback stops
            // it.
            hasQuest = false;

            // The view is deactivated, and the timeout stopped, only when the hide animation
            // invokes its callback.
            animatedView.playShowAnimation(false, () => { HideImmediate(); });

            audioManager.StopSound(audioManager.Config.phoneCall);
        }
    }
}
