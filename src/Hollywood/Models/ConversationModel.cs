/*
 * Holds the current dialog's state: the Conversation being played, the QuestModel it belongs to
 * and a public list of dialog option button GameObjects that other code fills and reads.
 */
using System.Collections.Generic;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Models;
using UnityEngine;

namespace Hollywood.Models
{
    public class ConversationModel : Injectable, IModel
    {
        private Conversation m_conversation;

        public List<GameObject> dialogOptionButtonsPool = new List<GameObject>();

        public Conversation conversation
        {
            get { return m_conversation; }
            set { m_conversation = value; }
        }

        public QuestModel quest { get; set; }
    }
}
