/*
 * Custom yield instructions that pause a Unity coroutine until something outside it happens: a
 * popup view goes away, a success or error callback fires, Complete is called, or a flag is set or
 * a real-time timeout expires. Unity reads keepWaiting each frame and resumes the coroutine once
 * it returns false, so each class only tracks the state behind that property.
 */
using UnityEngine;
using System;
using FenbeVex.Core.UI;

namespace FenbeVex.Core.Utilities
{
    public class UntilUIWindowActive : CustomYieldInstruction
    {
        IPopUpView view;

        public UntilUIWindowActive(IPopUpView view)
        {
            this.view = view;
        }

        public override bool keepWaiting
        {
            get
            {
                // Waiting continues only while the view is non-null, not Destroyed, and active and
                // enabled. The null test comes first, so a missing view ends the wait without
                // being dereferenced.
                return !(view == null || view.Destroyed || !view.isActiveAndEnabled);
            }
        }
    }

    public class WaitForCallback<T> : CustomYieldInstruction where T : class
    {
        private bool _keepWaiting = true;

        /// <summary>
        /// methodToCall runs at once inside the constructor and receives a success callback and an
        /// error callback. Whichever fires ends the wait, and if it fires synchronously the
        /// coroutine never waits. After an error, result stays null and isError is true.
        /// </summary>
        public WaitForCallback(Action<Action<T>, Action<string>> methodToCall)
        {
            methodToCall(
                (result) =>
                {
                    this.result = result;
                    _keepWaiting = false;
                },
                (errorMessage) =>
                {
                    this.errorMessage = errorMessage;
                    isError = true;
                    _keepWaiting = false;
                });
        }

        public override bool keepWaiting
        {
            get
            {
                return _keepWaiting;
            }
        }

        public T result { get; private set; }

        public string errorMessage { get; private set; }

        public bool isError { get; private set; }
    }

    public class WaitForCallback2<T, T1> : CustomYieldInstruction
    {
        private bool _keepWaiting = true;

        /// <summary>
        /// Works like WaitForCallback, but success delivers two values. There is no class
        /// constraint, so on error result and result1 keep their type defaults.
        /// </summary>
        public WaitForCallback2(Action<Action<T, T1>, Action<string>> methodToCall)
        {
            methodToCall(
                (result, result1) =>
                {
                    this.result = result;
                    this.result1 = result1;
                    _keepWaiting = false;
                },
                (errorMessage) =>
                {
                    this.errorMessage = errorMessage;
                    isError = true;
                    _keepWaiting = false;
                });
        }

        public override bool keepWaiting
        {
            get
            {
                return _keepWaiting;
            }
        }

        public T result { get; private set; }

        public T1 result1 { get; private set; }

        public string errorMessage { get; private set; }

        public bool isError { get; private set; }
    }

    public class WaitForFlag : CustomYieldInstruction
    {
        bool flag = true;

        public WaitForFlag()
        {

        }

        public void Complete()
        {
            flag = false;
        }

        public override bool keepWaiting
        {
            get
            {
                return flag;
            }
        }
    }

    public class WaitForFlagWithTimeout : CustomYieldInstruction
    {
        bool flag = false;
        float endWaitTime = 0;

        public WaitForFlagWithTimeout()
        {

        }

        public WaitForFlagWithTimeout(float timeout)
        {
            // The deadline is in unscaled real time. A 5 second timeout created at 10 s gives 15,
            // and the wait ends once the clock passes 15 even without SetFlag.
            endWaitTime = Time.realtimeSinceStartup + timeout;
        }

        public override bool keepWaiting
        {
            get
            {
                // An endWaitTime of 0 means no deadline, so the parameterless constructor waits
                // for SetFlag alone.
                return !(flag == true || (endWaitTime != 0 && endWaitTime < Time.realtimeSinceStartup));
            }
        }

        public void SetFlag()
        {
            flag = true;
        }
    }
}
