// Stand-in for NodeCanvas's tasks (Task, ActionTask, ConditionTask, their lists) as the game's actions and conditions use them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Task : ISubParametersContainer
    {
        [NonSerialized] internal Graph ownerGraph;
        bool initialized;
        bool initFailed;

        public Component agent { get { return ownerGraph != null ? ownerGraph.agent : null; } }
        public IBlackboard blackboard { get { return ownerGraph != null ? ownerGraph.blackboard : null; } }
        public Component ownerAgent { get { return agent; } }
        protected virtual string info { get { return GetType().Name; } }
        public string summaryInfo { get { return info; } }

        protected virtual string OnInit() { return null; }

        // OnInit runs once, the first time the task runs; an error text fails the task.
        internal bool Initialize()
        {
            if (!initialized)
            {
                initialized = true;
                var error = OnInit();
                if (error != null)
                {
                    initFailed = true;
                    Debug.LogError(string.Format("<b>Task Init Error:</b> {0} ({1})", error, GetType().Name));
                }
            }
            return !initFailed;
        }

        public BBParameter[] GetSubParameters() { return BBParameter.GetObjectBBParameters(this); }

        // Coroutines run on the agent's MonoBehaviour, or on a hidden one when the agent has none.
        MonoBehaviour CoroutineHost()
        {
            var host = agent != null ? agent.gameObject.GetComponent<MonoBehaviour>() : null;
            if (host == null)
            {
                var go = GameObject.Find("~TaskCoroutines") ?? new GameObject("~TaskCoroutines");
                host = go.GetComponent<MonoBehaviour>() ?? go.AddComponent<MonoBehaviour>();
            }
            return host;
        }

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return CoroutineHost().StartCoroutine(routine); }

        public void StopCoroutine(Coroutine routine) { CoroutineHost().StopCoroutine(routine); }

        public override string ToString() { return summaryInfo; }
    }

    public abstract class ActionTask : Task
    {
        public Status status { get; private set; } = Status.Resting;
        public bool isRunning { get { return status == Status.Running; } }
        public bool isPaused { get; private set; }

        protected virtual void OnExecute() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnStop() { }
        protected virtual void OnPause() { }

        // Starts the action, or gives it its frame while it runs; returns its status.
        public Status ExecuteAction()
        {
            if (status == Status.Running)
            {
                isPaused = false;
                OnUpdate();
                return status;
            }
            if (!Initialize())
            {
                return status = Status.Failure;
            }
            status = Status.Running;
            OnExecute();
            return status;
        }

        public void EndAction() { EndAction(true); }

        public void EndAction(bool success)
        {
            if (status != Status.Running)
            {
                return;
            }
            status = success ? Status.Success : Status.Failure;
            OnStop();
        }

        // Stops a running action from outside (its state is left or its graph stops).
        public void Interrupt()
        {
            if (status == Status.Running)
            {
                status = Status.Resting;
                OnStop();
            }
            status = Status.Resting;
        }

        public void Pause()
        {
            if (status == Status.Running && !isPaused)
            {
                isPaused = true;
                OnPause();
            }
        }
    }

    public abstract class ConditionTask : Task
    {
        public bool invert;
        int yieldFrame = -1;
        bool yieldValue;

        protected virtual bool OnCheck() { return true; }

        // Called each time the state that holds the condition's transition is entered.
        protected virtual void OnEnable() { }

        internal void Enable() { OnEnable(); }

        // A value given through YieldReturn answers the next check within a frame; else OnCheck answers.
        public bool CheckCondition()
        {
            if (!Initialize())
            {
                return false;
            }
            bool result;
            if (yieldFrame >= 0 && Time.frameCount - yieldFrame <= 1)
            {
                result = yieldValue;
            }
            else
            {
                result = OnCheck();
            }
            yieldFrame = -1;
            return invert ? !result : result;
        }

        protected void YieldReturn(bool value)
        {
            yieldValue = value;
            yieldFrame = Time.frameCount;
        }
    }

    // The actions of a state, run one after another (or all at once when parallel).
    public class ActionList : ActionTask, ISubTasksContainer
    {
        public List<ActionTask> actions = new List<ActionTask>();
        public bool parallel;
        int current;

        public Task[] GetSubTasks() { return actions.ToArray(); }

        protected override void OnExecute()
        {
            current = 0;
            foreach (var action in actions)
            {
                action.Interrupt();
            }
            OnUpdate();
        }

        protected override void OnUpdate()
        {
            if (parallel)
            {
                var running = false;
                foreach (var action in actions)
                {
                    var s = Step(action);
                    if (s == Status.Failure)
                    {
                        EndAction(false);
                        return;
                    }
                    running |= s == Status.Running;
                }
                if (!running)
                {
                    EndAction(true);
                }
                return;
            }
            for (; current < actions.Count; current++)
            {
                var s = Step(actions[current]);
                if (s == Status.Failure)
                {
                    EndAction(false);
                    return;
                }
                if (s == Status.Running)
                {
                    return;
                }
            }
            EndAction(true);
        }

        // An action that ended since it last ran keeps its result; any other runs a step.
        static Status Step(ActionTask action)
        {
            return action.status == Status.Success || action.status == Status.Failure ? action.status : action.ExecuteAction();
        }

        protected override void OnStop()
        {
            foreach (var action in actions)
            {
                action.Interrupt();
            }
        }

        protected override void OnPause()
        {
            foreach (var action in actions)
            {
                action.Pause();
            }
        }
    }

    // The conditions of a transition: true when all of them are.
    public class ConditionList : ConditionTask, ISubTasksContainer
    {
        public List<ConditionTask> conditions = new List<ConditionTask>();

        public Task[] GetSubTasks() { return conditions.ToArray(); }

        protected override bool OnCheck()
        {
            var all = true;
            foreach (var condition in conditions)
            {
                all &= condition.CheckCondition();
            }
            return all;
        }
    }
}
