/*
 * Behavior-tree action node that works the quest sidebar: it first tries timed quest entries, then
 * the grind quests behind the phone entry. Each active sidebar item is clicked. If a details item
 * with a timer then appears, that item is clicked, the first open popup is handled by PopupCheck,
 * and the node succeeds. Failing that, the phone entry opens the grind quest panel. Characters
 * that also appear on the sidebar are tried first, then every character, and
 * GrindQuestOnSidebarThatCanBeAvailable picks a non-coop quest not yet accepted. The
 * completedQuests list carries accepted quests from run to run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hollywood.Views;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using FenbeVex.BehaviorTree;
using FenbeVex.Configs;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    [Node(false, "Bot/Action/Click Sidebar Action")]
    public class BotClickSidebarAction : ActionNode
    {
        /// <summary>
        /// Upper bound on how many quests one details view is checked before giving up, so the
        /// premium-button loop always ends.
        /// </summary>
        private const int QUEST_MAX_COUNT = 5;

        /// <summary>
        /// Grind quests this node has accepted. The list is kept between runs so the first pass
        /// skips them, and it is emptied before the unfiltered second pass.
        /// </summary>
        private List<QuestConfig> completedQuests = new List<QuestConfig>();

        protected override IEnumerator RunWithDelay(Action<BehaviorState> completeEvent)
        {
            QuestSidebarViewItem[] questSidebarViewItems = GameObject.FindObjectsOfType<QuestSidebarViewItem>();
            
            foreach(var sideBarViewItem in questSidebarViewItems)
            {
                if(sideBarViewItem != null && sideBarViewItem.isActiveAndEnabled)
                {
                    sideBarViewItem.OnClick();
                    // If the click hid the item, the loop moves on to the next item.
                    if(sideBarViewItem.isActiveAndEnabled)
                    {
                        yield return delay;

                        // Checked again after the wait because the item may have been destroyed or
                        // hidden meanwhile.
                        if (sideBarViewItem != null && sideBarViewItem.isActiveAndEnabled)
                        {
                            QuestSidebarDetailsItem detailsItem = GameObject.FindObjectOfType<QuestSidebarDetailsItem>();

                            if (detailsItem != null && detailsItem.isActiveAndEnabled && detailsItem.HasTimer)
                            {
                                detailsItem.OnClick();
                                
                                // Waits five times the delay, e.g. 2.5 seconds for a delay of 0.5,
                                // before handling a popup.
                                yield return new WaitForSeconds(delay * 5f);
                                
                                // Runs PopupCheck through CoroutineExecutor and waits for it to
                                // finish before reporting success.
                                yield return CoroutineExecutor.StartCoroutine(PopupCheck()).coroutine;
                                State = BehaviorState.Succeded;
                                // The state is reported before the trailing one-second wait, not
                                // after it.
                                completeEvent.Dispatch(State);
                                yield return new WaitForSeconds(1f);
                                
                                yield break;
                            }
                        }
                    }
                }
            }

            QuestSidebarViewPhoneItem questSidebarViewPhone = GameObject.FindObjectOfType<QuestSidebarViewPhoneItem>();
            if (questSidebarViewPhone != null && questSidebarViewPhone.isActiveAndEnabled)
            {
                // A zero or negative horizontal scale counts as collapsed, so the phone entry is
                // not clicked.
                if (questSidebarViewPhone.transform.localScale.x > 0)
                {
                    questSidebarViewPhone.OnClickedHandler();

                    yield return new WaitForSeconds(delay * 5f);

                    QuestSidebarGrindQuestItem questSidebarGrindQuestItem = GameObject.FindObjectOfType<QuestSidebarGrindQuestItem>();
                    if (questSidebarGrindQuestItem != null && questSidebarGrindQuestItem.isActiveAndEnabled)
                    {
                        QuestSidebarGrindQuestCharacterView[] questSidebarGrindQuestCharacterView = GameObject.FindObjectsOfType<QuestSidebarGrindQuestCharacterView>();

                        List<CharacterConfig> sidebarCharacters = new List<CharacterConfig>();
                        // Re-read after the phone click and wait, so the character list reflects
                        // the sidebar as it now stands.
                        questSidebarViewItems = GameObject.FindObjectsOfType<QuestSidebarViewItem>();
                        // Only items with an affiliated character add to the character list built
                        // below.
                        QuestSidebarViewItem[] questSidebarViewItemsWithAffCharacter = questSidebarViewItems.FindAll(x => x.AffiliatedCharacter != null).ToArray();
                        foreach (QuestSidebarViewItem viewItem in questSidebarViewItemsWithAffCharacter)
                        {
                            sidebarCharacters.Add(viewItem.AffiliatedCharacter);
                        }
                        QuestSidebarGrindQuestCharacterView[] questSidebarGrindQuestCharacterViewWithAffCharacter = questSidebarGrindQuestCharacterView.FindAll(x => x.IsCharacterEnabled).ToArray();
                        // Keeps grind characters whose Data is among the sidebar characters; these
                        // are tried before the full list.
                        questSidebarGrindQuestCharacterViewWithAffCharacter = questSidebarGrindQuestCharacterView.FindAll(x => sidebarCharacters.Contains(x.Data)).ToArray();
                        foreach (var grindQuestCharacterView in questSidebarGrindQuestCharacterViewWithAffCharacter)
                        {
                            grindQuestCharacterView.OnClick();
                            // Allows ten times the delay for the character's quest details to
                            // appear.
                            yield return new WaitForSeconds(delay * 10);

                            QuestSidebarGrindQuestDetailsView grindQuest = GrindQuestOnSidebarThatCanBeAvailable();
                            if (grindQuest != null)
                            {
                                // Accepting records the quest, so later first passes skip it.
                                grindQuest.AcceptSelectedQuest();
                                completedQuests.Add(grindQuest.CurrentQuest);
                                State = BehaviorState.Succeded;
                                completeEvent.Dispatch(State);
                                yield return new WaitForSeconds(2f);
                                yield break;
                            }
                        }

                        // Clearing the record lets the second pass, over every grind character,
                        // accept quests that were taken before.
                        completedQuests.Clear();
                        foreach (QuestSidebarGrindQuestCharacterView grindQuestCharacterView in questSidebarGrindQuestCharacterView)
                        {
                            grindQuestCharacterView.OnClick();
                            yield return new WaitForSeconds(delay*10);
                            
                            QuestSidebarGrindQuestDetailsView grindQuest = GrindQuestOnSidebarThatCanBeAvailable();
                            if (grindQuest != null)
                            {
                                grindQuest.AcceptSelectedQuest();
                                completedQuests.Add(grindQuest.CurrentQuest);
                                State = BehaviorState.Succeded;
                                completeEvent.Dispatch(State);
                                yield return new WaitForSeconds(2f);
                                yield break;
                            }
                        }
                    }
                }
            }
            
            // Reached when no timed detail was clicked and no grind quest could be accepted.
            State = BehaviorState.Failed;
            yield return delay;
            completeEvent.Dispatch(State);
        }

        /// <summary>
        /// Handles only the first active popup found. It sets the player name if needed, clicks
        /// every store item with the named energy entry in store popups, then clicks the popup and
        /// stops. With no active popup it ends at once.
        /// </summary>
        private IEnumerator PopupCheck()
        {
            PopupView[] popups = GameObject.FindObjectsOfType<PopupView>();
            foreach(PopupView p in popups)
            {
                if (p.isActiveAndEnabled)
                {
                    if (p is PlayerNameSelectorView)
                    {
                        (p as PlayerNameSelectorView).SetPlayerName("Bot");
                    }
                    if(p is IStoreView)
                    {
                        yield return new WaitForSeconds(1f);
                        var storeResourcePurchaseItems = GameObject.FindObjectsOfType<AbstractStoreResourcePurchaseItemView>().ToList();
                        
                        foreach (var item in storeResourcePurchaseItems)
                        {
                            if (item.PurchaseItem.name == "13_Energy_4")
                            {
                                item.OnClick();
                            }
                        }
                    }
                    p.OnClick();
                    yield break;
                }
            }
        }

        /// <summary>
        /// Returns the active grind details view once it shows a quest that is non-null, not coop
        /// and not in completedQuests, or null otherwise. Each rejected quest triggers
        /// OnPremiumButtonHandler, and CurrentQuest is read again, up to QUEST_MAX_COUNT times.
        /// With 5, a view whose quests fail five checks returns null after five presses.
        /// </summary>
        private QuestSidebarGrindQuestDetailsView GrindQuestOnSidebarThatCanBeAvailable()
        {
            QuestSidebarGrindQuestDetailsView questSidebarGrindQuestDetailsView = FindObjectOfType<QuestSidebarGrindQuestDetailsView>();
            if (questSidebarGrindQuestDetailsView != null && questSidebarGrindQuestDetailsView.isActiveAndEnabled)
            {
                for (int i = 0; i < QUEST_MAX_COUNT; i++)
                {
                    QuestConfig questConfig = questSidebarGrindQuestDetailsView.CurrentQuest;
                    if (questConfig != null && !questConfig.isCoop && !completedQuests.Contains(questConfig))
                    {
                        return questSidebarGrindQuestDetailsView;
                    }
                    questSidebarGrindQuestDetailsView.OnPremiumButtonHandler();
                }
            }

            return null;
        }
    }
}
