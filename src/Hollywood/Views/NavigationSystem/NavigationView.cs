/*
 * Drives a navigation button for one location, or for the map when no location is given. SetData
 * stores the location, state and dropdown panel. It labels the button, preferring the navigation
 * name over the location name, fires animator triggers for the pin state, and toggles the quest,
 * timer, romance and career icons. OnClick does not run the inherited click. It dispatches a
 * NavigationEvent that carries this view and the dropdown panel, and BaseOnClick exposes the
 * inherited click to whoever handles that event. UpdateByState and UpdateImage are emptied, so the
 * button's look comes only from the animator triggers and the icons.
 */
using FenbeVex.Configs;
using FenbeVex.Game.Events;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Models;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.NavigationSystem
{
    public class NavigationView : AbstractChangeLocationButtonView 
    {
        [SerializeField] StandardText locationText;
        [SerializeField] GameObject cashQuestIconObject;
        [SerializeField] GameObject storyQuestIconObject;
        [SerializeField] GameObject timerIconObject;
        [SerializeField] GameObject relationshipQuestIconObject;
        [SerializeField] Sprite exitLocationSprite;
        [SerializeField] Image buttonBackground;

        [SerializeField]
        protected UnityEngine.Animator animator;

        /// <summary>
        /// True only when the story quest icon exists and is active in the hierarchy, so an
        /// inactive parent also makes it false.
        /// </summary>
        public override bool HasQuest => !(storyQuestIconObject == null) && storyQuestIconObject.activeInHierarchy;

        public override void Init()
        {
            base.Init();

            // Cash, story and relationship icons start hidden; the timer icon is left as it is
            // until SetData or SetMapQuest sets it.
            cashQuestIconObject.SetActive(false);
            storyQuestIconObject.SetActive(false);
            relationshipQuestIconObject.SetActive(false);
        }

        /// <summary>
        /// Call with a null location to turn the button into the map button; in that case only
        /// hasQuest is used and the other flags are ignored.
        /// </summary>
        public void SetData(LocationConfig location, PinState currentState, Transform dropDown, bool newLocation, bool unlocked, bool hasQuest, bool hasTimerIcon, bool hasRomance, bool hasCareerJob)
        {
            this.location = location;
            this.currentState = currentState;
            dropDownPanel = dropDown;
            
            if (this.location != null)
            {
                string navigationName = location.locationNavigationName;
                
                if (string.IsNullOrEmpty(navigationName))
                {
                    locationText.TextKey = location.locationName;
                }
                else
                {
                    locationText.TextKey = navigationName;
                }

                // LockedSelected looks the same as Locked. For ReadyToBeUnlocked, a location that
                // is not yet unlocked fires Locked and then Unlock, while an unlocked one opens
                // the door directly. States not listed fire no trigger.
                switch (currentState)
                {
                    case PinState.Locked:
                        animator.SetTrigger("Locked");
                        break;
                    case PinState.LockedSelected:
                        animator.SetTrigger("Locked");
                        break;
                    case PinState.ReadyToBeUnlocked:
                        if (!unlocked)
                        {
                            animator.SetTrigger("Locked");
                            animator.SetTrigger("Unlock");
                        }
                        else
                        {
                            animator.SetTrigger("OpenDoor");
                        }

                        break;
                    case PinState.ToBuy:
                        animator.SetTrigger("Buy");
                        break;
                    case PinState.Unlocked:
                        animator.SetTrigger("OpenDoor");
                        break;
                    default:
                        break;
                }

                ShowActive(storyQuestIconObject, hasQuest);
                ShowActive(timerIconObject, hasTimerIcon);
                ShowActive(romanceIcon, hasRomance);
                ShowActive(careerIcon, hasCareerJob);

                // NewRoom is set after the state trigger, so both triggers are pending together.
                if (newLocation)
                {
                    animator.SetTrigger("NewRoom");
                }
            }
            else
            {
                ShowActive(storyQuestIconObject, hasQuest);
                SetMapButton();
            }
        }


        void SetMapButton()
        {
            // The label is set as literal text here, not as a text key.
            locationText.text = "Map";
            animator.SetTrigger("Map");
        }

        /// <summary>
        /// A quest shows the story icon, or the timer icon instead when showTime is true. A null
        /// quest hides both icons.
        /// </summary>
        public void SetMapQuest(QuestModel quest, bool showTime)
        {
            this.MyQyest = quest;
            ShowActive(storyQuestIconObject, quest != null && !showTime);
            ShowActive(timerIconObject, quest != null && showTime);
        }

        public void SetRomanceIcon(bool value)
        {
            ShowActive(romanceIcon, value);
        }

        /// <summary>
        /// Can only turn the story quest icon on; passing false leaves it unchanged.
        /// </summary>
        public void SetQuestIconFroRomance(bool value)
        {
            if (value && !storyQuestIconObject.activeInHierarchy)
            {
                ShowActive(storyQuestIconObject, true);
            }
        }

        public void SetCareerIcon(bool value)
        {
            ShowActive(careerIcon, value);
        }

        /// <summary>
        /// The type tells handlers which kind of button was clicked: a location button, or the map
        /// button when there is no location.
        /// </summary>
        public override void OnClick()
        {
            NavigationEvent navigationEvent = new NavigationEvent();
            
            if (location != null)
            {
                navigationEvent.type = NavigationEvent.NavigationEventType.NavigationButtonClicked;
            }
            else
            {
                navigationEvent.type = NavigationEvent.NavigationEventType.MapClicked;
            }
                
            navigationEvent.doorView = this;
            navigationEvent.dropDownPanel = dropDownPanel;
            navigationEvent.Dispatch();
        }

        public override void BaseOnClick()
        {
            base.OnClick();
        }

        /// <summary>
        /// Swaps the background only when both the sprite and the image are set; nothing in this
        /// class swaps it back.
        /// </summary>
        public void SetAsExitLocation()
        {
            if ( exitLocationSprite != null && buttonBackground != null )
            {
                buttonBackground.sprite = exitLocationSprite;
            }
        }

        protected override void UpdateByState()
        {
            // nothing
        }

        protected override void UpdateImage()
        {
            // nothing
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Drops the listeners from the inherited button after the base cleanup.
            button.onClick.RemoveAllListeners();
        }
    }
}
