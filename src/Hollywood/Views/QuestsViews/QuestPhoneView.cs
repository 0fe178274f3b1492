/*
 * Shows an incoming-call widget for a conversation and hands over to that conversation when the
 * player taps it or when a timeout passes. Ring starts Ringing on CoroutineExecutor, which flags
 * the quest model as showing and ringing a phone conversation, then fills in the caller from the
 * first non-player dialog, shows the view and starts a delayed auto-answer. hasQuest and
 * PhoneIsRinging gate the auto-answer, so a Hide or a manual answer in the meantime cancels its
 * effect. inProgress ignores repeat taps for three seconds. Hide animates out and then
 * HideImmediate deactivates the view and stops any pending auto-answer.
 */
using System.Collections;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Audio;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;


namespace Hollywood.Views.QuestsViews
{
    public class QuestPhoneView : UIView
    {
        [SerializeField] private RectTransform viewRect;
        [SerializeField] private StandardText callingText;
        [SerializeField] private Image callingImage;

        [Inject] private PopUpManager popUpManager;
        [Inject] private AudioManager audioManager;
        [Inject] private GameConfig gameConfig;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private ILocalizationManager localization;
        [Inject] private FenbeVex.ResourcesEngine.IResourceManager resourceManager;

        private AnimatedView animatedView;
        /// <summary>
        /// True for three seconds after a tap; it blocks both repeat taps and the auto-answer.
        /// </summary>
        private bool inProgress;
        /// <summary>
        /// Set when ringing starts and cleared by Hide; AnswerPhoneWithDelay checks it before and
        /// after waiting.
        /// </summary>
        private bool hasQuest;
        /// <summary>
        /// Handle of the pending auto-answer, or null when there is none; HideImmediate stops it.
        /// </summary>
        private CoroutineExecutor.CoroutineItem coroutine;

        /// <summary>
        /// Visibility follows the inner viewRect, not this component's own object.
        /// </summary>
        public override bool IsVisible => viewRect.gameObject.activeInHierarchy;

        public override void Init()
        {
            base.Init();
            animatedView = GetComponent<AnimatedView>();
            // Starts hidden and with no auto-answer pending.
            HideImmediate();
        }

        public void Ring(Conversation conversation)
        {
            CoroutineExecutor.StartCoroutine(Ringing(conversation));
        }

        /// <summary>
        /// The quest flags are set before the dialog lookup. When no dialog has a non-player
        /// character, the flags stay set and the view is not shown.
        /// </summary>
        private IEnumerator Ringing(Conversation conversation)
        {
            globalViewModel.quests.SetConversationShow(true, ConversationTypeEnum.Phone);
            globalViewModel.quests.PhoneIsRinging = true;
            hasQuest = true;
            name = "QuestPhoneView_" + conversation.name;
            
            var dialog = conversation.dialogs.Find(x => x.character != null && !x.character.isPlayer);
            if (dialog == null)
            {
                yield break;
            }
            var character = dialog.character;
            if (callingText != null)
            {
                callingText.text = localization.Get(character.characterName);
            }

            if (callingImage != null)
            {
                // Only a null path hides the image; any other value is loaded from the atlas.
                if (character.characterQuestPhoneSpritePath != null)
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
            var waitTime = gameConfig.phoneRingTimeoutSec;
            coroutine = CoroutineExecutor.StartCoroutine(AnswerPhoneWithDelay(waitTime));
            // Ringing finishes only when the auto-answer coroutine does.
            yield return coroutine.coroutine;
        }

        /// <summary>
        /// Example with a wait of 10 seconds: if Hide runs at 4 seconds, hasQuest is false at 10
        /// seconds and nothing happens. A manual answer clears PhoneIsRinging, which also skips the
        /// answer here.
        /// </summary>
        private IEnumerator AnswerPhoneWithDelay(float waitTime)
        {
            if (!hasQuest)
            {
                yield break;
            }
            yield return new WaitForSeconds(waitTime);
            if (!hasQuest)
            {
                yield break;
            }
            if (globalViewModel.quests.PhoneIsRinging && !inProgress)
            {
                ShowPhoneConversation();
            }
            coroutine = null;
        }

        public override void Show()
        {
            viewRect.gameObject.SetActive(true);
            audioManager.PlaySound(audioManager.Config.phoneCall, true);
            animatedView.playShowAnimation(true);
        }

        /// <summary>
        /// Taps during the three-second inProgress window are ignored.
        /// </summary>
        public override void OnClick()
        {
            base.OnClick();
            if (!inProgress)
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

        /// <summary>
        /// PhoneIsRinging is cleared before the dispatch, so a pending auto-answer no longer fires.
        /// </summary>
        private void ShowPhoneConversation()
        {
            audioManager.StopSound(audioManager.Config.phoneCall);
            globalViewModel.quests.SetConversationShow(true, ConversationTypeEnum.Phone);
            globalViewModel.quests.PhoneIsRinging = false;
            globalViewModel.quests.DispatchOnQuestRingingRequested();
            Hide();
        }

        /// <summary>
        /// Also runs as the completion callback of the hide animation.
        /// </summary>
        private void HideImmediate()
        {
            viewRect.gameObject.SetActive(false);
            if (coroutine != null)
            {
                CoroutineExecutor.StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        public override void Hide()
        {
            // Cleared first so a pending AnswerPhoneWithDelay exits instead of answering.
            hasQuest = false;
            animatedView.playShowAnimation(false, HideImmediate);
            audioManager.StopSound(audioManager.Config.phoneCall);
        }
    }
}
