/*
 * Tutorial step that finds a button by scene names, limits clicks to it, dims sibling buttons and
 * shows a tapping finger over it, then ends when the button is clicked. Until the button exists,
 * OnUpdate retries the lookup every frame. Once it is found, each frame re-applies the click
 * restriction and snaps the finger back if the button drifts more than MAX_DIST away. OnClick and
 * OnStop both remove the finger parent, helper text, click listener and raycaster limits, and turn
 * the sidebar helper text off unless keepSidebar is set.
 */
using System;
using System.Linq;
using Hollywood.Views.FTUE;
using Hollywood.Views.QuestsViews.Sidebar.HelperTexts;
using FenbeVex.Core.UI;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.QuestSystem.Managers;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.UI;
using Hollywood.Views.Sidebar;
using Hollywood.Views.DecorationViews;

namespace FenbeVex.StateMachines
{
    public class TutorialPointToButtonAction : GameAction
    {
        [Inject] readonly IWidgetManager widgetManager;
        [Inject] readonly GlobalViewModel viewModel;
        [Inject] readonly GameUIPanelView gameUIPanelView;
        [Inject] readonly UICanvasView uiCanvasView;
        [Inject] readonly WorldUICanvasView worldUICanvasView;
        [Inject] readonly IResourceManager resManager;
        [Inject] readonly PopUpManager popUpManager;
        [Inject] readonly ILocalizationManager localization;
        [Inject] readonly SidebarManager sidebarManager;
        
        /// <summary>
        /// The z offset is added to the button position wherever the finger is placed; MAX_DIST is
        /// how far, in 2D, the finger may drift before it is moved back.
        /// </summary>
        const int FINGER_POS_Z = -200;
        const int MAX_DIST = 20;

        public HelperTextSidebar helperTextPrefab;

        public TextConfig textConfig;
        
        public bool keepSidebar;

        /// <summary>
        /// Picks which child of the parentParentName object holds the button; DisableOtherButtons
        /// skips that child when dimming.
        /// </summary>
        public int index;
        
        public BBParameter<string> parentParentName;
        public BBParameter<string> parentName;
        public BBParameter<string> buttonName;

        GameObject animationSquared;
        FingerPointerView swipeArrow;
        GameObject swipeParent;
        HelperTextSidebar helperText;

        private Button myButton;

        protected override string info => $"Tutorial point to {buttonName}";

        /// <summary>
        /// Lookup order: with parentParentName, the child at index and then a button by name under
        /// it; else with parentName, a button by name anywhere under that object; else buttonName
        /// is taken as the button object's own scene name. The first name match is returned, and
        /// null is returned when nothing matches.
        /// </summary>
        Button MyButton
        {
            get
            {
                if (!string.IsNullOrEmpty(parentParentName.value))
                {
                    var parentObj = GameObject.Find(parentParentName.value);
                    // The childCount check keeps GetChild in range; with 3 children, index 0 to 2
                    // is accepted.
                    if (parentObj && parentObj.transform.childCount > index)
                    {
                        var childObj = parentObj.transform.GetChild(index);
                        if (childObj)
                        {
                            var buttons = childObj.GetComponentsInChildren<Button>();
                            return buttons.FirstOrDefault(x => x.name == buttonName.value);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(parentName.value))
                {
                    var parentObj = GameObject.Find(parentName.value);
                    if (parentObj)
                    {
                        var buttons = parentObj.transform.GetComponentsInChildren<Button>();
                        return buttons.FirstOrDefault(x => x.name == buttonName.value);
                    }
                }
                else
                {
                    var buttonObj = GameObject.Find(buttonName.value);
                    if (buttonObj != null)
                    {
                        return buttonObj.GetComponent<Button>();
                    }
                }

                return null;
            }
        }

        protected override void OnExecute()
        {
            TryToFindButton();
        }

        void TryToFindButton()
        {
            // Caches the lookup, and setup runs only when a button is found, so OnExecute may
            // leave the action running with nothing shown until OnUpdate finds it.
            this.myButton = MyButton;

            if (this.myButton)
            {
                BlockUI();
                DisableOtherButtons();
                ShowFinger();
            }
        }


        void ShowFinger()
        {
            // The particle prefab is loaded and given to a new helper state, which stays the
            // tutorial view model's helper text state until a click or stop clears it.
            animationSquared = (resManager.Load<ParticlesViewSquared>() as Component).gameObject;

            var helperTextState = new TutorialHelperStatePressDialogButtonAction();
            helperTextState.SetAnimationPrefab(animationSquared);
            viewModel.tutorialViewModel.HelperTextState = helperTextState;

            Transform front;
            var uiCanvasTransform = uiCanvasView.transform;

            var questsShowed = viewModel.GlobalMapShown && !popUpManager.IsAnyPopupActive;

            bool inWorldCanvas;

            // During a conversation the finger goes on the world UI canvas; otherwise it goes on
            // the game UI panel when the global map is shown with no popup active, or else on the
            // UI canvas.
            if (!viewModel.quests.ConversationShown)
            {
                front = questsShowed ? gameUIPanelView.transform : uiCanvasTransform;
                inWorldCanvas = false;
            }
            else
            {
                front = worldUICanvasView.transform;
                inWorldCanvas = true;
            }

            // Created when missing, either on the first run or after a click or stop destroyed it,
            // and parented again on every call.
            if (!swipeParent)
            {
                swipeParent = new GameObject("SwipeParent");
            }

            swipeParent.transform.SetParent(front, false);

            // The world canvas gets a 0.4 scale; the screen canvases get 0.8.
            if (inWorldCanvas)
            {
                swipeParent.transform.localScale = Vector3.one * 0.4f;
            }
            else
            {
                swipeParent.transform.localScale = Vector3.one * 0.8f;
            }

            // A finger already in the scene is reused where it is, without being moved under
            // swipeParent; only when none exists is a new one shown under it.
            swipeArrow = UnityEngine.Object.FindObjectOfType<FingerPointerView>();
            if (!swipeArrow)
            {
                swipeArrow = widgetManager.Show<FingerPointerView>(swipeParent.transform, false);
            }
            
            helperText = UnityEngine.Object.FindObjectOfType<HelperTextSidebar>();
            // Helper text appears only when a prefab and a text config are set and no helper text
            // exists yet; unless keepSidebar is set, the sidebar is switched to helper text first.
            if (helperTextPrefab != null && !helperText && textConfig)
            {
                if (!keepSidebar)
                {
                    sidebarManager.HelperTextActive = true;
                    sidebarManager.UpdateSidebarActivation();    
                }
                
                helperText = UnityEngine.Object.Instantiate<HelperTextSidebar>(helperTextPrefab, uiCanvasView.transform);
                helperText.InjectMono();
                helperText.UpdateWidgets();
                helperText.SetText(localization[textConfig.text]);
            }

            swipeArrow.ShowTap(myButton.transform.position + new Vector3(0, 0, FINGER_POS_Z));

            // With a popup open or a decoration shop view present, the finger parent becomes the
            // last sibling so it is drawn over them; otherwise, on the UI canvas, it moves to
            // sibling index 1.
            var hideUnderCharacter = popUpManager.IsAnyPopupActive ||
                                     UnityEngine.Object.FindObjectOfType<DecorationShopView>();
            if (hideUnderCharacter)
            {
                swipeParent.transform.SetAsLastSibling();
            }
            else if (swipeParent.transform.parent == uiCanvasTransform)
            {
                swipeParent.transform.SetSiblingIndex(1);
            }

            // This listener is the only path to OnClick, which ends the action.
            myButton.onClick.AddListener(OnClick);
        }

        protected override void OnUpdate()
        {
            // Written every frame while the step runs; only the flag is set, and
            // UpdateSidebarActivation is not called here.
            if (!keepSidebar)
            {
                sidebarManager.HelperTextActive = true;
            }
            
            if (swipeArrow && myButton)
            {
                // The distance is measured in 2D, so the z offset does not count; a button that
                // moves 25 units sideways exceeds MAX_DIST of 20 and the finger is moved back.
                var dist = Vector2.Distance(swipeArrow.Position, myButton.transform.position);
                if (dist > MAX_DIST)
                {
                    swipeArrow.SetPosition(myButton.transform.position + new Vector3(0, 0, FINGER_POS_Z));
                }
            }

            // BlockUI gathers raycasters on every call, so running it each frame also limits
            // raycasters that appeared since the last frame.
            if (!myButton)
            {
                TryToFindButton();
            }
            else
            {
                BlockUI();
            }
        }

        /// <summary>
        /// Clears the helper state, destroys the finger parent and helper text, removes the
        /// listener and resets all raycasters before ending the action.
        /// </summary>
        void OnClick()
        {
            viewModel.tutorialViewModel.HelperTextState = null;

            if (swipeParent)
            {
                UnityEngine.Object.Destroy(swipeParent.gameObject);
            }

            if (helperText)
            {
                UnityEngine.Object.Destroy(helperText.gameObject);
            }

            myButton.onClick.RemoveListener(OnClick);
            UnblockUI();
            
            if (!keepSidebar)
            {
                sidebarManager.HelperTextActive = false;
                sidebarManager.UpdateSidebarActivation();
            }
            
            EndAction();
        }

        /// <summary>
        /// Repeats OnClick's teardown for when the action stops. Each step is guarded, so objects
        /// that are already destroyed are skipped. If the button no longer exists, the helper state
        /// and raycaster limits are left as they are.
        /// </summary>
        protected override void OnStop()
        {
            if (swipeParent)
            {
                UnityEngine.Object.Destroy(swipeParent.gameObject);
            }

            if (helperText)
            {
                UnityEngine.Object.Destroy(helperText.gameObject);
            }

            if (myButton)
            {
                viewModel.tutorialViewModel.HelperTextState = null;
                myButton.onClick.RemoveListener(OnClick);
                UnblockUI();
            }

            if (!keepSidebar)
            {
                sidebarManager.HelperTextActive = false;
                sidebarManager.UpdateSidebarActivation();
            }
        }

        /// <summary>
        /// Limits every MZRaycaster in the scene to the button's GameObject. A button with a
        /// StandardText child gets no raycaster of its own, while one without such a child gets one
        /// added if it has none.
        /// </summary>
        void BlockUI()
        {
            var raycasters = UnityEngine.Object.FindObjectsOfType<MZRaycaster>();

            MZRaycaster btnMZRaycaster = null;

            var hasText = myButton.transform.GetComponentInChildren<StandardText>();

            //If we have text on the button then we don't want to add MZRaycaster
            if (!hasText)
            {
                btnMZRaycaster = myButton.gameObject.GetComponent<MZRaycaster>();
                if (!btnMZRaycaster)
                {
                    myButton.gameObject.AddComponent<MZRaycaster>();
                }
            }

            // Only a raycaster that was already on the button is excluded; one added in this call
            // is not in the list gathered at the top, so it is untouched this frame.
            foreach (var raycaster in raycasters)
            {
                if (raycaster != btnMZRaycaster)
                {
                    raycaster.RestrictClickableObjects(new System.Collections.Generic.HashSet<GameObject> { myButton.gameObject });
                }
            }
        }

        /// <summary>
        /// Restricting to an empty set leaves nothing clickable through any MZRaycaster.
        /// </summary>
        void BlockAll()
        {
            MZRaycaster[] mzRaycasters = UnityEngine.Object.FindObjectsOfType<MZRaycaster>();
            foreach (var mzRaycaster in mzRaycasters)
            {
                mzRaycaster.RestrictClickableObjects(new System.Collections.Generic.HashSet<GameObject>());
            }
        }

        /// <summary>
        /// Clears the restriction on every MZRaycaster in the scene, whichever step set it.
        /// </summary>
        void UnblockUI()
        {
            var raycasters = UnityEngine.Object.FindObjectsOfType<MZRaycaster>();

            foreach (var raycaster in raycasters)
            {
                raycaster.ResetRestriction();
            }
        }

        /// <summary>
        /// Sends the Disabled trigger to every Animator under the other children of the
        /// parentParentName object, skipping one on the button itself. With index 1 of 3 children,
        /// children 0 and 2 are dimmed. Nothing happens if that object is not found.
        /// </summary>
        void DisableOtherButtons()
        {
            GameObject parentObj = GameObject.Find(parentParentName.value);
            if (parentObj)
            {
                int count = parentObj.transform.childCount;
                for (int i = 0; i < count; i++)
                {
                    if (i != index)
                    {
                        var childObj = parentObj.transform.GetChild(i);
                        var btns = childObj.GetComponentsInChildren<Animator>();
                        foreach (var btn in btns)
                        {
                            if (btn.gameObject != myButton.gameObject)
                            {
                                btn.SetTrigger("Disabled");
                            }
                        }
                    }
                }
            }
        }
    }
}
