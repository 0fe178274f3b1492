/*
 * Holds tutorial helper state for the UI: the helper's state, its text and a side flag.
 * HelperTextState raises OnModelChanged only when the new value differs. Every HelperText
 * assignment raises OnHelperTextChanged, even when the text is the same.
 */
using System;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Tutorial;
using FenbeVex.Utilities;
using TutorialHelperStates = FenbeVex.QuestEngine.Tutorial.TutorialHelperStates;

namespace FenbeVex.Game.ApplicationModels
{
    public class TutorialViewModel
    {
        public event Action OnModelChanged;
        
        public event Action OnHelperTextChanged;

        /// <summary>
        /// Plain auto-property; assigning it raises no event.
        /// </summary>
        public bool HelperTextRight { get; set; }

        private TutorialHelperStates.TutorialHelperState helperState;

        public TutorialHelperStates.TutorialHelperState HelperTextState
        {
            get => helperState;
            set
            {
                if (helperState == value) return;
                
                helperState = value;

                OnModelChanged.Dispatch();
            }
        }

        private string helperText;
        
        public string HelperText
        {
            get => helperText;
            set
            {
                helperText = value;
                
                OnHelperTextChanged.Dispatch();
            }
        }

        public QuestModel currentActiveQuest;
    }
}
