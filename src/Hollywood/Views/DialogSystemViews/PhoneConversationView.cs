/*
 * A phone-call version of the conversation view that shows two character models, the other caller
 * in characterFrame and the player in userCharacterFrame. Each Show*Image call first updates the
 * animations of the models already loaded. It then reloads a model through the character factory
 * only when the config differs from the cached one. StartConversation clears these caches and
 * hides both frames, so the first Show*Image call of a conversation always loads its model. Both
 * frames and the dialog box forward clicks to the dialog view, which advances the conversation.
 */
using Assets.Hollywood.Views;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TextAnchor = UnityEngine.TextAnchor;

namespace Hollywood.Views.DialogSystemViews
{
    public class PhoneConversationView : ConversationView, IPhoneConversationView
    {
        private const string AnimationListening = "PhoneListening";
        private const string AnimationTalking = "PhoneTalking";


        [SerializeField]
        private Transform characterFrame;

        [SerializeField]
        private Transform userCharacterFrame;
        
        [SerializeField]
        private Button settingsButton;
        
        [Inject] private ICharacterFactory characterFactory;
        [Inject] private ViewUtil viewUtil;

        private CharacterConfig playerCharacter;
        private CharacterConfig otherCharacter;
        private CharacterView playerCharacterView;
        private CharacterView otherCharacterView;
        
        /// <summary>
        /// Local position captured in Awake and restored in Start, which undoes any move made in
        /// between, such as reparenting during Init.
        /// </summary>
        private Vector3 initLocalPosotion;

        private void Awake()
        {
            initLocalPosotion = transform.localPosition;
        }

        public override void Init()
        {
            base.Init();
            characterFrame.GetComponent<Button>().onClick.AddListener(() => dialogView.OnClick());
            userCharacterFrame.GetComponent<Button>().onClick.AddListener(() => dialogView.OnClick());
            settingsButton.onClick.AddListener(viewUtil.ShowGameSettingsView);
        }

        void Start()
        {
            transform.localPosition = initLocalPosotion;
        }

        public void ShowCharacterImage(CharacterConfig dialogCharacter)
        {
            // Animations run on the current models before the cache check, so a repeated speaker
            // still switches to talking.
            PlayUserCharacterAnimation(AnimationListening);
            PlayOtherCharacterAnimation(AnimationTalking);
            if (dialogCharacter == otherCharacter)
            {
                return;
            }
            otherCharacter = dialogCharacter;
            
            
            characterFrame.gameObject.SetActive(true);
            // The old model is removed before the new one is requested. Until the factory callback
            // sets otherCharacterView, PlayOtherCharacterAnimation on the previous view reference
            // still targets the removed model.
            characterFrame.RemoveChildren();

            characterFactory.LoadBundleAndCreateCharacter(dialogCharacter, character =>
            {
                character.transform.SetParent(characterFrame, false);
                character.SetUILayer(UILayers.Character);
                character.PlayAnimation(AnimationTalking);
                otherCharacterView = character;
            });
        }
        
        public void ShowPlayerCharacterImage(Dialog dialog, CharacterConfig playercharacterConfig)
        {
            // The player's pointer is always on the left. dialog.character must be non-null,
            // because isPlayer is read on the next line.
            SetPointer(dialog, true, TextAnchor.LowerLeft);
            string playerAnimation = dialog.character.isPlayer ? AnimationTalking : AnimationListening;
            PlayUserCharacterAnimation(playerAnimation);
            PlayOtherCharacterAnimation(AnimationListening);
            if (playercharacterConfig == playerCharacter)
            {
                return;
            }
            playerCharacter = playercharacterConfig;

            userCharacterFrame.gameObject.SetActive(true);
            userCharacterFrame.RemoveChildren();
            characterFactory.LoadBundleAndCreateCharacter(playercharacterConfig, character =>
            {
                character.transform.SetParent(userCharacterFrame, false);
                character.SetUILayer(UILayers.PlayerCharacter);
                // Uses the animation chosen when this call was made, so a newly loaded player
                // model starts talking or listening to match the current line.
                character.PlayAnimation(playerAnimation);
                playerCharacterView = character;
            });
        }
        
        public override void StartConversation()
        {
            // Clearing the cached configs forces reloads, and clearing the views makes the
            // animation helpers do nothing until new models arrive.
            otherCharacter = null;
            playerCharacter = null;
            otherCharacterView = null;
            playerCharacterView = null;
            base.StartConversation();
            characterFrame.gameObject.SetActive(false);
            userCharacterFrame.gameObject.SetActive(false);
        }

        public override void Show()
        {
            base.Show();
        }

        void PlayUserCharacterAnimation(string triggerName)
        {
            if (playerCharacterView != null)
            {
                playerCharacterView.PlayAnimation(triggerName);
            }
        }

        void PlayOtherCharacterAnimation(string triggerName)
        {
            if (otherCharacterView != null)
            {
                otherCharacterView.PlayAnimation(triggerName);
            }
        }
    }
}
