/*
 * Drives the tutorial finger pointer that points at the current target. Init caches the world
 * camera, this RectTransform and the Animator, and must run before SetData. SetData stores the
 * sensors and state and starts the UpdateArrow coroutine. Each frame that coroutine finds a target
 * and chooses between a swipe and a tap mode. The mode depends on whether the global map or a
 * conversation is showing, on the state, and on the distance between camera and target. It then
 * sets the pointer's rotation, position and animator parameters and publishes helper text to the
 * tutorial view model. ShowTap places a tap without the coroutine.
 */
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Tutorial.TutorialHelperStates;
using FenbeVex.UI;
using System.Collections;
using UnityEngine;

namespace Hollywood.Views.FTUE
{
    public class FingerPointerView : UIView
    {
        [Inject]
        private PopUpManager popupManager;
        [Inject]
        private GlobalViewModel viewModel;
        [SerializeField]
        private Transform swipe;
        [SerializeField]
        private Transform ring;
        [SerializeField]
        private RectTransform hand;
        /// <summary>
        /// Limits for the normalized camera-space direction to the target on the map: a direction
        /// past either the x or the y limit selects swipe instead of tap.
        /// </summary>
        [SerializeField]
        private Vector2 swipeTabLimit = new Vector2(0.8f, 0.7f);
        [SerializeField]
        private RectTransform targetObject;
        private RectTransform rectTransform;
        private Animator handAnimator;
        /// <summary>
        /// Edge margins used only by GetShowTabAnimationInverted, where both the x and the y margin
        /// are multiplied by the camera aspect; z is never read.
        /// </summary>
        private Vector3 viewBorderDistanceLimit = new Vector3(100f, 100f, 0f);
        private TutorialStateSensors sensors;
        private const string DIRECTION = "Direction";
        private const string SWIPING = "Swiping";
        private const string Alt_FINGER_POINTER = "AltFingerPointer";
        private TutorialHelperState activeState;
        private Camera worldCamera;
        private bool bMapEnabled;
        private bool bConversationEnabled;

        public RectTransform TargetObject
        {
            get
            {
                return this.targetObject;
            }
        }

        public override void Init()
        {
            this.worldCamera = this.Resolve<CameraView>().GetComponent<Camera>();
            this.rectTransform = base.GetComponent<RectTransform>();
            this.handAnimator = base.GetComponent<Animator>();
            base.Init();
        }

        /// <summary>
        /// Replaces the injected view model with the one the sensors carry. Every call starts
        /// another UpdateArrow coroutine, and the hand's local z is pushed to -800.
        /// </summary>
        public void SetData(TutorialStateSensors sensors, TutorialHelperState activeState, bool mapEnabled = true, bool conversationEnabled = true)
        {
            this.sensors = sensors;
            this.activeState = activeState;
            this.viewModel = sensors.viewModel;
            this.bMapEnabled = mapEnabled;
            this.bConversationEnabled = conversationEnabled;
            this.handAnimator.Rebind();
            this.handAnimator.SetBool("AltFingerPointer", this.viewModel.AltFingerPointer);
            base.StartCoroutine(this.UpdateArrow());
            this.hand.transform.localPosition = new Vector3(this.hand.transform.localPosition.x, this.hand.transform.localPosition.y, -800f);
        }

        private IEnumerator UpdateArrow()
        {
            // The camera is checked only once: if it is inactive when the coroutine starts, the
            // coroutine ends and the pointer is never updated.
            if (!this.worldCamera.isActiveAndEnabled)
                yield break;
            Transform cameraTransform = this.worldCamera.transform;
            this.targetObject = this.viewModel.TutorialTargetObject;
            while (true)
            {
                // Without a target the whole pointer is hidden and the state is asked again each
                // frame until it returns one.
                if (this.targetObject == null && this.activeState != null)
                {
                    this.ShowOrHideHand(false);
                    this.targetObject = this.activeState.GetTargetObject(this.sensors);
                    yield return null;
                }
                else if (!((UnityEngine.Object)this.targetObject == (UnityEngine.Object)null) && this.activeState != null)
                {
                    // An inactive target hides only the hand object; swipe and ring keep whatever
                    // state they were last given.
                    if (!this.targetObject.gameObject.activeInHierarchy)
                    {
                        this.hand.gameObject.SetActive(false);
                        yield return null;
                    }
                    else
                    {
                        this.hand.gameObject.SetActive(true);
                        bool swipeAnimation = true;
                        bool showTabAnimation = false;
                        bool showTabAnimationInverted = false;
                        bool leftArrowActive = true;
                        Vector3 fingerPosition = this.targetObject.position;
                        float rotation = 0.0f;
                        int HScale = 1;
                        int VScale = 1;
                        string helperText;
                        // Map mode example with the default limits: target at camera-local (9,1,4)
                        // normalizes to about (0.91,0.10,0.40), x exceeds 0.8, so it swipes.
                        if (this.viewModel.GlobalMapShown && this.bMapEnabled)
                        {
                            Vector3 targetDirection = this.worldCamera.transform.InverseTransformPoint(this.targetObject.transform.position).normalized;
                            Vector3 viewDirection = this.worldCamera.transform.InverseTransformPoint(this.transform.position).normalized;
                            swipeAnimation = (double)Mathf.Abs(targetDirection.x) > (double)this.swipeTabLimit.x || (double)Mathf.Abs(targetDirection.y) > (double)this.swipeTabLimit.y;
                            showTabAnimation = !swipeAnimation;
                            if (swipeAnimation)
                            {
                                // Points the arrow from the target direction towards this view's
                                // direction in the camera's xy plane.
                                rotation = this.AngleBetweenVector2((Vector2)targetDirection, (Vector2)viewDirection);
                                // Uses the quest's own text key when set, otherwise the default
                                // key, and translates it.
                                string translationKey = string.IsNullOrEmpty((this.sensors.quest.config.tutorialQuestTexts.swipeToLocation)) ? "tutorial.step.swipe_to_location" : this.sensors.quest.config.tutorialQuestTexts.swipeToLocation;
                                helperText = translationKey.Translate();
                            }
                            else
                            {
                                rotation = 0.0f;
                                string translationKey = string.IsNullOrEmpty((this.sensors.quest.config.tutorialQuestTexts.tapLocationOnMap)) ? "tutorial.step.tap_location_on_map" : this.sensors.quest.config.tutorialQuestTexts.tapLocationOnMap;
                                helperText = translationKey.Translate();
                            }
                        }
                        else if (this.viewModel.quests.ConversationShown && this.bConversationEnabled)
                        {
                            // Conversation mode always taps, non-inverted and with no helper text,
                            // offset from the target by its rect's xMax minus 50 horizontally and
                            // 50 vertically.
                            swipeAnimation = false;
                            showTabAnimation = true;
                            showTabAnimationInverted = false;
                            helperText = (string)null;
                            fingerPosition = this.targetObject.position + new Vector3(this.targetObject.rect.xMax - 50f, 50f);
                        }
                        else if (this.activeState.HasFingerTapAnimation(this.sensors))
                        {
                            // The state asked for a tap, so the direction is flipped when the
                            // target sits near the right or bottom edge of the camera view.
                            swipeAnimation = false;
                            showTabAnimation = true;
                            helperText = this.activeState.GetHelperText(this.sensors.quest, this.sensors);
                            showTabAnimationInverted = this.GetShowTabAnimationInverted(this.targetObject.position);
                            Canvas parent = this.targetObject.GetComponentInParent<Canvas>();
                            // For targets under a ScreenSpaceCamera canvas, the finger position is
                            // converted to screen space and back through the world camera.
                            if ((UnityEngine.Object)parent != (UnityEngine.Object)null && parent.renderMode == RenderMode.ScreenSpaceCamera)
                            {
                                Vector3 screenPoint = this.worldCamera.WorldToScreenPoint(this.targetObject.position);
                                fingerPosition = this.worldCamera.ScreenToWorldPoint(screenPoint);
                            }
                        }
                        else
                        {
                            rotation = 0.0f;
                            // Default mode compares only horizontal distance; for example,
                            // orthographicSize 8 gives a threshold of 10, so a target 12 units
                            // away selects swipe.
                            float worldSpaceDistance = Mathf.Abs(cameraTransform.position.x - this.targetObject.position.x);
                            double numberInMilliseconds = (double)this.worldCamera.orthographicSize * 1.25;
                            swipeAnimation = (double)worldSpaceDistance > numberInMilliseconds;
                            showTabAnimation = !swipeAnimation;
                            if (swipeAnimation)
                            {
                                // The left arrow is used when the target lies to the left of the
                                // camera.
                                leftArrowActive = cameraTransform.position.x > this.targetObject.position.x;
                                string translationKey = string.IsNullOrEmpty((this.sensors.quest.config.tutorialQuestTexts.swipeToLocation)) ? "tutorial.step.swipe_to_location" : this.sensors.quest.config.tutorialQuestTexts.swipeToLocation;
                                helperText = translationKey.Translate();
                            }
                            else
                            {
                                helperText = this.activeState.GetHelperText(this.sensors.quest, this.sensors);
                                Vector3 screenPoint = this.worldCamera.WorldToScreenPoint(this.targetObject.position);
                                fingerPosition = this.worldCamera.ScreenToWorldPoint(screenPoint);
                            }
                        }
                        // Rotation and a 1,1 scale are reapplied every frame, undoing any rotation
                        // left from a previous map swipe.
                        this.rectTransform.eulerAngles = new Vector3(0.0f, 0.0f, rotation);
                        this.rectTransform.localScale = new Vector3((float)HScale, (float)VScale, 1f);
                        // Tap mode moves the pointer onto the finger position; swipe mode
                        // recentres it on its anchors and lets the animator and rotation show the
                        // direction.
                        if (showTabAnimation)
                        {
                            this.rectTransform.position = fingerPosition;
                            this.ChangeSwiping(false);
                            this.ChangeDirection(!showTabAnimationInverted ? -1 : 1);
                        }
                        else
                        {
                            this.rectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);
                            this.ChangeSwiping(true);
                            this.ChangeDirection(!leftArrowActive ? 1 : -1);
                        }
                        // Every branch above sets swipe or tap, so in practice visibility depends
                        // on the camera and popups being still.
                        bool handActive = (swipeAnimation || showTabAnimation) && (!this.viewModel.CameraIsMoving && !this.popupManager.PopupIsMovingInOrOut);
                        this.ShowOrHideHand(handActive);
                        // Helper text is written only when it differs, so the setter is not
                        // invoked each frame with the same value.
                        if (this.viewModel.tutorialViewModel.HelperText != helperText)
                            this.viewModel.tutorialViewModel.HelperText = helperText;
                        yield return null;
                    }
                }
                else
                    yield return null;
            }
        }

        /// <summary>
        /// Animator parameters are set only on change, so a per-frame call with the same value
        /// leaves the animator untouched.
        /// </summary>
        private void ChangeDirection(int v)
        {
            if (this.handAnimator.GetInteger("Direction") == v)
                return;
            this.handAnimator.SetInteger("Direction", v);
        }

        private void ChangeSwiping(bool v)
        {
            if (this.handAnimator.GetBool("Swiping") == v)
                return;
            this.handAnimator.SetBool("Swiping", v);
        }

        /// <summary>
        /// Hiding also disables the Animator, so the hand animation is paused while the pointer is
        /// hidden.
        /// </summary>
        private void ShowOrHideHand(bool show)
        {
            this.swipe.gameObject.SetActive(show);
            this.ring.gameObject.SetActive(show);
            this.hand.gameObject.SetActive(show);
            this.handAnimator.enabled = show;
        }

        /// <summary>
        /// Vector2.Angle is unsigned (0 to 180), and the y comparison adds the sign; vec1 (1,0) and
        /// vec2 (0,1) give a difference of (-1,1), an angle of 135 and a sign of +1, so 135.
        /// </summary>
        private float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
        {
            return Vector2.Angle(Vector2.right, vec2 - vec1) * (float)((double)vec2.y < (double)vec1.y ? -1 : 1);
        }

        /// <summary>
        /// Works in camera-local space with a full view height of 2 times orthographicSize; with
        /// size 540 and aspect 1.78 the width is about 1920 and the margin about 178, so local x
        /// 850 (110 from the right edge) inverts.
        /// </summary>
        private bool GetShowTabAnimationInverted(Vector3 targetPosition)
        {
            Vector3 localTargetPosition = this.worldCamera.transform.InverseTransformPoint(targetPosition);
            float worldSpaceCameraSize = this.worldCamera.orthographicSize * 2f;
            float worldSpaceCameraWidth = this.worldCamera.aspect * worldSpaceCameraSize;
            bool tooCloseToRight = worldSpaceCameraWidth / 2f - localTargetPosition.x < this.viewBorderDistanceLimit.x * this.worldCamera.aspect;
            bool tooCloseToBot = localTargetPosition.y - this.viewBorderDistanceLimit.y * this.worldCamera.aspect < -worldSpaceCameraSize / 2f;
            if (!tooCloseToBot && !tooCloseToRight)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Places a tap directly without the coroutine: it rebinds the animator, reapplies the
        /// AltFingerPointer flag, then picks the direction from the edge test.
        /// </summary>
        public void ShowTap(Vector3 fingerPosition)
        {
            this.SetPosition(fingerPosition);
            this.handAnimator.Rebind();
            this.handAnimator.SetBool("AltFingerPointer", this.viewModel.AltFingerPointer);
            bool showTabAnimationInverted = this.GetShowTabAnimationInverted(fingerPosition);
            this.ChangeDirection(!showTabAnimationInverted ? -1 : 1);
        }

        public void SetPosition(Vector3 fingerPosition)
        {
            rectTransform.position = fingerPosition;
        }
    }
}
