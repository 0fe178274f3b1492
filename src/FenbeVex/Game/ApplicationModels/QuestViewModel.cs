/*
 * Holds the quest UI state that quest logic and views share: the active and ringing quests, a map
 * from quest to its visual, conversation and transition visibility, and two interaction flags.
 * Setters and the Dispatch* methods raise events that views subscribe to. ActiveQuest and
 * TransitionWindowVisible raise their event on every assignment, while PhoneIsRinging raises only
 * when the value changes. An interaction starts with DispatchOnQuestInteractionRequested or
 * DispatchOnQuestRingingRequested, which set both flags, and ends with
 * DispatchOnQuestInteractionIsFinished, which clears them. SetConversationShow can also set
 * QuestInteraction2.
 */
using System;
using System.Collections.Generic;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;

namespace FenbeVex.Game.ApplicationModels
{
    public class QuestViewModel
    {
        public event Action<bool> OnPhoneIsRingingChangedChanged;
        public event Action<QuestModel, bool> OnQuestInteractionRequested;
        public event Action<QuestModel> OnQuestInteractionFinished;
        public event Action OnQuestActive;
        
        /// <summary>
        /// Keyed by quest model; AddQuestView replaces an existing entry instead of throwing on a
        /// duplicate key.
        /// </summary>
        public IDictionary<QuestModel, QuestVisualModel> questsView = new Dictionary<QuestModel, QuestVisualModel>();

        public QuestCharactersCache cachedCharacters = new QuestCharactersCache();


        private QuestModel activeQuest;
        public QuestModel ActiveQuest
        {
            get => activeQuest;
            set
            {
                activeQuest = value;
                OnQuestActive.Dispatch();
            }
        }

        private QuestModel ringingQuest;
        public QuestModel RingingQuest
        {
            get => ringingQuest;
            set => ringingQuest = value;
        }
        
        public void AddQuestView(QuestModel quest, QuestVisualModel questView)
        {
            if (!questsView.ContainsKey(quest)) questsView.Add(quest, questView);
            else questsView[quest] = questView;
        }

        /// <summary>
        /// The quest must already be registered, because the dictionary indexer throws for a
        /// missing key; its dialog button, if it has one, is hidden before the entry is removed.
        /// </summary>
        public void RemoveQuestView(QuestModel quest)
        {
            IDialogButtonView dialogView = questsView[quest].dialogButton;
            if (dialogView != null) dialogView.Hide();
            questsView.Remove(quest);
        }

        private QuestModel questAutoStartDisabled;
        public QuestModel QuestAutoStartDisabled
        {
            get => questAutoStartDisabled;
            set => questAutoStartDisabled = value;
        }

        public event Action<bool, ConversationTypeEnum> OnConversationShown;
        
        private bool conversationShown;
        private ConversationTypeEnum conversationType;

        public void SetConversationShow(bool shown, ConversationTypeEnum type)
        {
            conversationShown = shown;
            // QuestInteraction2 follows conversation visibility, so showing a conversation sets it
            // true and hiding one clears it.
            QuestInteraction2 = shown;
            conversationType = type;
            OnConversationShown.Dispatch(shown, type);
        }
        
        public bool ConversationShown => conversationShown;
        public ConversationTypeEnum ConversationTypeShown => conversationType;

        private bool phoneIsRinging;
        public bool PhoneIsRinging
        {
            get => phoneIsRinging;
            set
            {
                // Because of this check, assigning the same value again raises no event.
                if (phoneIsRinging != value)
                {
                    phoneIsRinging = value;
                    OnPhoneIsRingingChangedChanged.Dispatch(phoneIsRinging);  
                }
            }
        }

        public void DispatchOnQuestRingingRequested()
        {
            // SetQuestInteractionInProgress clears QuestInteraction2, so it must run first;
            // setting the flag before this call would undo it.
            this.SetQuestInteractionInProgress(true);
            this.QuestInteraction2 = true;
            
            // Both flags are set even when no quest is ringing, but the request event is raised
            // only for a non-null RingingQuest.
            if (RingingQuest != null)
                OnQuestInteractionRequested.Dispatch(RingingQuest, true);
        }
        
        public void DispatchOnQuestInteractionRequested(QuestModel quest)
        {
            this.SetQuestInteractionInProgress(true);
            this.QuestInteraction2 = true;
            
            // The second argument is false here and true in DispatchOnQuestRingingRequested, so
            // listeners can tell the two request paths apart.
            OnQuestInteractionRequested.Dispatch(quest, false);
        }

        public void SetQuestInteractionInProgress(bool value)
        {
            QuestInteractionInProgress = value;
            // Every call resets QuestInteraction2, so callers that need it true must set it
            // afterwards.
            QuestInteraction2 = false;
        }

        public void DispatchOnQuestInteractionIsFinished(QuestModel quest)
        {
            // The flags are cleared before OnQuestInteractionFinished is raised, so listeners
            // already see no interaction in progress.
            this.SetQuestInteractionInProgress(false);
            OnQuestInteractionFinished.Dispatch(quest);
        }

        public bool QuestInteraction2
        {
            get => questInteraction2;
            private set => questInteraction2 = value;
        }

        public bool QuestInteractionInProgress { get; private set; }


        private bool questInteraction2;
        
        
        public event Action<bool> OnTransitionVisibilityChanged;
        
        private bool transitionWindowVisible;

        public bool TransitionWindowVisible
        {
            get => transitionWindowVisible;
            set
            {
                transitionWindowVisible = value;
                OnTransitionVisibilityChanged.Dispatch(value);
            }
        }
    }
}
