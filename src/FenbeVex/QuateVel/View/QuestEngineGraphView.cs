/*
 * Draws the quests of the current episode as a graph of node views and keeps their colours in step
 * with quest state changes. Show clears the panel, walks the quest graph from the episode's first
 * quest, activates the view and subscribes to QuestModelEvent. Hide deactivates it and
 * unsubscribes. Each event recolours one node, and when the quest belongs to an episode other than
 * the one drawn, it rebuilds the whole graph first. questNodes links each drawn QuestConfig to its
 * node view and is shared by drawing and event handling.
 */
namespace FenbeVex.QuateVel.View
{
    using Hollywood.Configs;
    using FenbeVex.DataStructures.Graph;
    using FenbeVex.Game.Events;
    using FenbeVex.ResourcesEngine;
    using FenbeVex.QuestEngine.Models;
    using FenbeVex.QuestEngine.Utilities;
    using FenbeVex.QuestEngine.Configs;
    using FenbeVex.IoC;
    using FenbeVex.IoC.Events;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using UnityEngine;
    using System.Collections.Generic;
    using UnityEngine.UI;

    public class QuestEngineGraphView : UIView
    {
        [SerializeField] Transform nodesPanel;
        [SerializeField] Button closeButton;

        [Inject] IEventManager eventManager;
        [Inject] Config config;
        [Inject] IQuestsModel questsModel;
        [Inject] IResourceManager resourceManager;
        [Inject] IQuestUtilities questUtilities;

        EpisodeConfig currentEpisode;

        /// <summary>
        /// Filled by AddNodesRecursive and emptied by Reset; a quest absent from it has no node,
        /// and its events change nothing on screen.
        /// </summary>
        Dictionary<QuestConfig, QuestEngineGraphNodeView> questNodes;

        public override void Init()
        {
            base.Init();
            questNodes = new Dictionary<QuestConfig, QuestEngineGraphNodeView>();
            closeButton.onClick.AddListener(Hide);
        }

        public override void Show()
        {
            Reset();
            DrawGraph();

            gameObject.SetActive(true);

            // Show and Hide pair this AddListener and RemoveListener; the close listener is
            // removed before it is added, so repeated Shows leave one Hide handler.
            eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
            closeButton.onClick.RemoveListener(Hide);
            closeButton.onClick.AddListener(Hide);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            // This removes the close listener added in Init. Show adds it back.
            closeButton.onClick.RemoveAllListeners();

            eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
        }

        private void QuestModelEventHandler(QuestModelEvent e)
        {
            QuestModel quest = e.quest;

            EpisodeConfig questEpisode = config.QuestCollection.GetQuestEpisode(quest.config);
            // Reference comparison: a quest from another episode triggers a full redraw, which
            // also updates currentEpisode through DrawGraph.
            if (questEpisode != currentEpisode)
            {
                Reset();
                DrawGraph();
            }

            // The event's own state is used, so questsModel is consulted only when that state is
            // None.
            SetQuestNode(quest.config, quest.State);
        }

        void DrawGraph()
        {
            currentEpisode = questUtilities.CurrentEpisode;

            if (currentEpisode != null)
            {
                if (currentEpisode.quests != null)
                {
                    if (currentEpisode.quests.Length > 0)
                    {
                        // Only the first quest is a root; other quests of the episode appear only
                        // if reachable from it through neighbour links.
                        QuestConfig quest = currentEpisode.quests.First();
                        Node<QuestConfig> graph = config.QuestCollection.GetQuestNode(quest);
                        AddNodesRecursive(graph);
                    }
                }
            }
        }

        void Reset()
        {
            questNodes.Clear();
            nodesPanel.RemoveChildren();
        }

        private void SetQuestNode(QuestConfig questConfig, QuestStateEnum state)
        {
            QuestEngineGraphNodeView visualNode;
            // TryGetValue leaves visualNode null when the quest was not drawn, and then nothing
            // changes.
            questNodes.TryGetValue(questConfig, out visualNode);

            if (visualNode != null)
            {
                SetQuestNode(questConfig, state, visualNode);
            }
        }

        private void SetQuestNode(QuestConfig questConfig, QuestStateEnum state, QuestEngineGraphNodeView visualNode)
        {
            // The title is the first letter of the quest type and its id: a type name starting
            // with S and id 12 gives "S : id 12".
            visualNode.SetText(questConfig.name, questConfig.type.ToString().Substring(0, 1) + " : id " + questConfig.id);

            if (state == QuestStateEnum.None)
            {
                // When the caller passes None, the state stored in questsModel is used if the
                // quest exists there.
                QuestModel existingQuest = questsModel.GetQuest(questConfig);
                if (existingQuest != null)
                    state = existingQuest.State;
            }

            switch (state)
            {
                case QuestStateEnum.None:
                    visualNode.SetColor(Color.gray);
                    break;
                case QuestStateEnum.Available:
                    visualNode.SetColor(Color.white);
                    break;
                case QuestStateEnum.Accepted:
                    visualNode.SetColor(Color.yellow);
                    break;
                case QuestStateEnum.Active:
                    visualNode.SetColor(Color.magenta);
                    break;
                case QuestStateEnum.Finished:
                    visualNode.SetColor(Color.blue);
                    break;
                case QuestStateEnum.Failed:
                    visualNode.SetColor(Color.red);
                    break;
                case QuestStateEnum.Collected:
                    visualNode.SetColor(Color.green);
                    break;
            }
        }

        private void AddNodesRecursive(Node<QuestConfig> q)
        {
            QuestConfig quest = q.Value;

            QuestEngineGraphNodeView currentVisualNode;
            // A node is created only the first time a quest is met. A quest met again is not
            // walked again.
            if (!questNodes.ContainsKey(quest))
            {
                currentVisualNode = resourceManager.LoadAndInstantiate<QuestEngineGraphNodeView>(nodesPanel, false);
                questNodes.Add(quest, currentVisualNode);
                SetQuestNode(quest, QuestStateEnum.None, currentVisualNode);
            }
            else
            {
                return;
            }

            EpisodeConfig questEpisode = config.QuestCollection.GetQuestEpisode(quest);

            // Neighbours are followed only from quests of the current episode, so a quest from
            // another episode is drawn as an end node.
            if (questEpisode == currentEpisode)
            {
                foreach (var n in q.Neighbors)
                    AddNodesRecursive(n);
            }
        }
    }
}
