/*
 * Shows, hides or locks a UI element according to whether the checkpoint referenced by its trigger
 * config has been reached in the checkpoint model. Awake injects dependencies, resolves the model
 * and an IEventTriggerUnlockUIUtility, stores the authored scale and icon sprite, applies the
 * initial state and subscribes to checkpoint changes. If injection or either resolve fails, Awake
 * returns and the element stays as authored. ChangeState uses one of three modes: children toggled
 * active, the whole object scaled to zero, or a Selectable made non-interactable with an icon swap
 * and an extra lock icon.
 */
using System;

using FenbeVex.CheckpointSystem;
using FenbeVex.EventTriggerSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;

using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.Core.UI
{
    public class EventTriggerUnlockUI : View, Injectable
    {
        [SerializeField]
        private EventTriggerConfig trigger;

        [SerializeField]
        private EventTriggerConfig tempTrigger;

        [Inject]
        private ICheckpointModel model;

        [SerializeField]
        [Tooltip("use disableChildren to disable the complete gameobjects inside, hideOrLock will be ignored if true")]
        private bool disableChildren;

        private Animator animator;
        private Vector3 normalScale = new Vector3(1f, 1, 1);
        private Vector3 lockedScale = new Vector3(0, 0, 0);

        [Inject]
        private ILogger logger;

        [SerializeField]
        [Tooltip("true: the element will be invisible, false: the element appears in the locked state. the locked state is available for buttons and toggles")]
        private bool hideOrLock = true;

        [SerializeField]
        private Image iconToChange;
        [SerializeField]
        private Sprite disabledSprite;
        [SerializeField]
        private GameObject extraLockIcon;
        private Sprite originalSprite;

        private void Awake()
        {
            try
            {
                this.InjectMono();
            }
            catch
            {
                return;
            }

            // temp is the utility that may replace trigger with tempTrigger once the initial state
            // is applied.
            if (!this.TryToResolve<ICheckpointModel>(out model) ||
                !this.TryToResolve<IEventTriggerUnlockUIUtility>(out IEventTriggerUnlockUIUtility temp))
            {
                return;
            }

            model.OnCheckpointChanged += CheckpointChangeHandler;
            animator = GetComponent<Animator>();

            // Captured before the first ChangeState, which may scale the object to zero, so that
            // showing it again restores the authored scale.
            normalScale = gameObject.transform.localScale;
            if (iconToChange != null)
            {
                originalSprite = iconToChange.sprite;
            }

            // The initial state uses the serialized trigger; any replacement made by temp.Init
            // only affects later checkpoint changes.
            ChangeState(CanShow);

            temp.Init(ref trigger, tempTrigger);
        }

        private void CheckpointChangeHandler(CheckpointVO cp)
        {
            // Only a change to the checkpoint whose key matches the trigger's checkpoint
            // re-evaluates the state; other checkpoints are ignored.
            if (trigger.checkpoint != null && cp.key == trigger.checkpoint.key)
            {
                ChangeState(CanShow);
            }
        }

        public bool CanShow
        {
            get
            {
                // A missing trigger or checkpoint throws, with the object or trigger name in the
                // message, rather than returning a value.
                if (trigger == null)
                {
                    throw new Exception("trigger is null: " + gameObject.name);
                }

                if (trigger.checkpoint == null)
                {
                    throw new Exception("trigger.checkpoint is null: " + trigger.name);
                }

                return (trigger.checkpoint == null ||
                            (model.IsReached(trigger.checkpoint, false)));
            }

        }

        private void ChangeState(bool state)
        {
            if (animator != null)
            {
                // The animator runs only when hideOrLock is false, and is disabled when it is
                // true.
                animator.enabled = !hideOrLock;
            }

            if (disableChildren)
            {
                // In this mode hideOrLock does not affect visibility. Each direct child is
                // activated or deactivated, and deeper descendants follow their parents.
                for (var i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(state);
                }
            }
            else
            {
                if (hideOrLock)
                {
                    gameObject.transform.localScale = state ? normalScale : lockedScale;
                }
                else
                {
                    if (extraLockIcon != null)
                    {
                        extraLockIcon.SetActive(!state);
                    }

                    Selectable selectable = gameObject.GetComponent<Selectable>();

                    if (selectable)
                    {
                        selectable.interactable = state;

                        // The icon changes only when the needed sprite exists: disabledSprite when
                        // locked, or the sprite captured in Awake when unlocked.
                        if (!state && iconToChange != null && disabledSprite != null)
                        {
                            iconToChange.sprite = disabledSprite;
                        }
                        else if (state && iconToChange != null && originalSprite != null)
                        {
                            iconToChange.sprite = originalSprite;
                        }
                    }
                    else
                    {
                        var message = string.Format(
                            "could not find Selectable component in GO: {0}, trigger:{1} and therefore hideOrLock = false does not makes sense",
                            gameObject.name, trigger != null ? trigger.name : "null");

                        logger.LogWarning("UI", message);
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // model can be null here, for example when Awake returned before resolving it.
            if (model != null)
            {
                model.OnCheckpointChanged -= CheckpointChangeHandler;
            }
        }
    }
}
