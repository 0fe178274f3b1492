/*
 * Sidebar button for one romance character. It shows the character sprite, an optional countdown,
 * a "new" marker and a background that swaps while a date is active. Clicks are forwarded through
 * OnClickEvent, whose button listener is added in Awake and removed in OnDestroy.
 * RomanceSidebarItemData adds no fields, so SetData reads CharacterSprite and secondsLeft from the
 * shared SidebarItemData.
 */
using System;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using Hollywood.Views.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceSidebarItemData : SidebarItemData
    {
    }

    public class RomanceSidebarItemView : MonoBehaviour, ISidebarItemView<RomanceSidebarItemData>
    {
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Button clickButton;
        [SerializeField]
        private Image characterImage;
        [SerializeField]
        private GameObject newIconGameObject;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Sprite dateActiveBackgroundSprite;
        [SerializeField]
        private Sprite backgroundSprite;
        [SerializeField]
        private UITimer uiTimer;
        [SerializeField]
        private Image openImage;

        [SerializeField]
        private Sprite normalSprite;
        [SerializeField]
        private Sprite dramaSprite;
        [SerializeField]
        private Sprite specialSprite;
        [SerializeField]
        private Sprite patchThingsUpSprite;
        [SerializeField]
        private Sprite scandalSprite;
        [SerializeField]
        private Sprite escalationSprite;

        /// <summary>
        /// Selected only stores this flag; nothing in this class changes the visuals from it.
        /// </summary>
        private bool selected;

        public event Action OnClickEvent;

        public RectTransform MyRectTransform
        {
            get
            {
                return rectTransform;
            }
        }

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
            }
        }

        protected void Awake()
        {
            clickButton.onClick.AddListener(ClickHandler);
        }

        private void ClickHandler()
        {
            // With no subscribers a click does nothing, because the null check guards the invoke.
            if (OnClickEvent != null)
            {
                OnClickEvent();
            }
        }

        protected void OnDestroy()
        {
            clickButton.onClick.RemoveAllListeners();
        }
        

        public void SetData(RomanceSidebarItemData data)
        {
            characterImage.sprite = data.CharacterSprite;
            // With a value, the timer counts down from it. Without one, the timer is stopped, but
            // only when the uiTimer reference passes Unity's object check, which treats a missing
            // or destroyed component as false.
            if (data.secondsLeft.HasValue)
            {
                uiTimer.SetData(new UITimerData
                {
                    timeInSeconds = data.secondsLeft.Value,
                    countdown = true
                });
            }
            else if (uiTimer)
            {
                uiTimer.Stop();
            }
        }

        public void SetNewIconActive(bool value)
        {
            newIconGameObject.SetActive(value);
        }

        /// <summary>
        /// value chooses the background: dateActiveBackgroundSprite when true and backgroundSprite
        /// when false.
        /// </summary>
        public void SetDateActive(bool value, int endTimeLeft)
        {
            if (value)
            {
                backgroundImage.sprite = dateActiveBackgroundSprite;
                if (endTimeLeft > 0)
                {
                }
            }
            else
            {
                backgroundImage.sprite = backgroundSprite;
            }
        }

        private void TimerCompleteHandler()
        {
        }
    }
}
