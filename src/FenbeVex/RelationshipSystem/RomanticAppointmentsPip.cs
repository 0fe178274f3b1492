/*
 * Shows or hides a UI element once per second based on caller-supplied conditions. Init hides it
 * and subscribes to the time provider's second tick, and each tick combines the conditions and
 * sets the game object's active state and the animator's enabled state to the result. Conditions
 * are added and removed through chained builder calls that keep a list and a type map in step.
 * Uninit, also called from OnDestroy, unsubscribes and clears the conditions.
 */
using System;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RelationshipSystem
{
    public class RomanticAppointmentsPip : FenbeVex.UI.UIView
    {
        public enum ConditionType
        {
            and,
            or
        }

        [SerializeField, Header("UI")] Animator animator;

        [Inject] private ITimeProvider timeProvider;
        
        /// <summary>
        /// Keeps the order in which conditions are combined; typeByCondition stores each
        /// condition's and/or type, keyed by the same delegate.
        /// </summary>
        private readonly IList<Func<bool>> conditions = new List<Func<bool>>();
        private readonly IDictionary<Func<bool>, ConditionType> typeByCondition = new Dictionary<Func<bool>, ConditionType>();
        /// <summary>
        /// The result used when no conditions are registered.
        /// </summary>
        private bool defaultConditionValue = false;
        
        public override void Init()
        {
            base.Init();
            // Hidden until the first second tick computes the conditions.
            gameObject.SetActive(false);
            timeProvider.OnSecondUpdate += OnSecondUpdate;            
        }

        public RomanticAppointmentsPip SetDefaultConditionValue(bool value)
        {
            this.defaultConditionValue = value;
            return this;
        }
        
        public RomanticAppointmentsPip AddCheckCondition(Func<bool> condition, ConditionType type)
        {
            conditions.Add(condition);
            // Dictionary.Add throws if this delegate is already a key, so the same delegate
            // instance cannot be added twice.
            typeByCondition.Add(condition, type);
            return this;
        }

        public RomanticAppointmentsPip RemoveCheckCondition(Func<bool> condition)
        {
            conditions.Remove(condition);
            typeByCondition.Remove(condition);
            return this;
        }

        public RomanticAppointmentsPip RemoveAllCheckCondition()
        {
            conditions.Clear();
            typeByCondition.Clear();
            return this;
        }

        public override void Uninit()
        {
            // The null check covers the case where injection never set the time provider.
            if (timeProvider != null)
            {
                timeProvider.OnSecondUpdate -= OnSecondUpdate;
            }
            
            conditions.Clear();
            typeByCondition.Clear();
        }

        protected override void OnDestroy()
        {
            Uninit();
            base.OnDestroy();
        }

        private void OnSecondUpdate(float delta)
        {
            // Combines the conditions from left to right, each joined to the running result by its
            // own type. The first condition seeds the result and is then combined with itself,
            // because the loop starts again at index 0. Example: [A and, B or] with A true and B
            // false gives A, then A && A = true, then true || B = true, and B is skipped by
            // short-circuiting.
            var result = defaultConditionValue;
            
            if(conditions.Count > 0)
            {
                Func<bool> firstCondition = conditions[0];
                result = firstCondition();

                foreach (var condition in conditions)
                {
                    switch (typeByCondition[condition])
                    {
                        case ConditionType.and:
                            result = result && condition();
                            break;
                        case ConditionType.or:
                            result = result || condition();
                            break;
                    }
                }
            }

            try //sometimes when the app unload some time elapses and the game object might not be there
            {
                gameObject.SetActive(result);
                // The animator runs only while the element is shown.
                animator.enabled = result;
            }
            catch
            {
                //remove it from the time provider if in invalid state 
                if (timeProvider != null)
                {
                    timeProvider.OnSecondUpdate -= OnSecondUpdate;
                }
            }
        }
    }
}
