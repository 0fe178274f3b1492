// Stand-in for NodeCanvas's Graph, Node and GraphOwner: a graph asset runs on an agent and a blackboard, updated by its owner each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Node : ISubParametersContainer
    {
        public string name { get; set; }
        [NonSerialized] public Graph graph;
        public Status status { get; protected set; } = Status.Resting;

        public Component graphAgent { get { return graph != null ? graph.agent : null; } }
        public IBlackboard graphBlackboard { get { return graph != null ? graph.blackboard : null; } }

        public BBParameter[] GetSubParameters() { return BBParameter.GetObjectBBParameters(this); }

        public override string ToString() { return name; }
    }

    public abstract class Graph : ScriptableObject, IUpdatable
    {
        [NonSerialized] protected List<Node> nodes;
        [NonSerialized] Action<bool> onFinish;

        public Component agent { get; set; }
        public IBlackboard blackboard { get; set; }
        public bool isRunning { get; private set; }
        public bool isPaused { get; private set; }

        public List<Node> allNodes
        {
            get
            {
                if (nodes == null)
                {
                    nodes = new List<Node>();
                    Build();
                }
                return nodes;
            }
        }

        public Node primeNode { get { return allNodes.FirstOrDefault(); } }

        // Makes the nodes, tasks and connections from the asset's data.
        protected abstract void Build();
        protected abstract IEnumerable<object> TaskHolders();
        protected virtual void OnGraphStarted() { }
        protected virtual void OnGraphUpdate() { }
        protected virtual void OnGraphStopped() { }
        protected virtual void OnGraphPaused() { }

        // A copy with its own nodes and tasks, made from the same data.
        public static T Clone<T>(T graph) where T : Graph
        {
            var copy = (T)Instantiate(graph);
            copy.nodes = null;
            copy.isRunning = copy.isPaused = false;
            copy.onFinish = null;
            return copy;
        }

        public List<T> GetAllTasksOfType<T>() where T : Task
        {
            var found = new List<T>();
            foreach (var holder in TaskHolders())
            {
                Collect(holder, found);
            }
            return found;
        }

        static void Collect<T>(object holder, List<T> found) where T : Task
        {
            var assignable = holder as ITaskAssignable;
            var task = assignable != null ? assignable.task : holder as Task;
            if (task == null)
            {
                return;
            }
            if (task is T)
            {
                found.Add((T)task);
            }
            var container = task as ISubTasksContainer;
            if (container != null)
            {
                foreach (var sub in container.GetSubTasks())
                {
                    Collect(sub, found);
                }
            }
        }

        public void StartGraph(Component agent, IBlackboard blackboard, bool autoUpdate, Action<bool> callback = null)
        {
            if (isRunning)
            {
                return;
            }
            this.agent = agent;
            this.blackboard = blackboard;
            onFinish = callback;
            foreach (var task in GetAllTasksOfType<Task>())
            {
                task.ownerGraph = this;
            }
            foreach (var holder in allNodes.Cast<ISubParametersContainer>().Concat(GetAllTasksOfType<Task>()))
            {
                foreach (var p in holder.GetSubParameters())
                {
                    p.bb = blackboard;
                }
            }
            isRunning = true;
            if (isPaused)
            {
                isPaused = false;
                return;
            }
            OnGraphStarted();
        }

        public void UpdateGraph()
        {
            if (isRunning)
            {
                OnGraphUpdate();
            }
        }

        void IUpdatable.Update() { UpdateGraph(); }

        public void Stop(bool success = true)
        {
            if (!isRunning && !isPaused)
            {
                return;
            }
            isRunning = isPaused = false;
            OnGraphStopped();
            var callback = onFinish;
            onFinish = null;
            if (callback != null)
            {
                callback(success);
            }
        }

        public void Pause()
        {
            if (isRunning)
            {
                isRunning = false;
                isPaused = true;
                OnGraphPaused();
            }
        }
    }

    // A component that runs a graph asset: its own copy, on itself as agent, with its blackboard, a step each frame.
    public abstract class GraphOwner : MonoBehaviour
    {
        public enum EnableAction { EnableBehaviour, DoNothing }

        public EnableAction enableAction = EnableAction.EnableBehaviour;
        [SerializeField] Graph _graph;
        IBlackboard _blackboard;
        bool startCalled;

        public Graph graph { get { return _graph; } set { _graph = value; } }

        public IBlackboard blackboard
        {
            get
            {
                if (_blackboard == null)
                {
                    _blackboard = GetComponent<Blackboard>();
                }
                return _blackboard;
            }
            set { _blackboard = value; }
        }

        public bool isRunning { get { return graph != null && graph.isRunning; } }

        protected virtual Graph GetInstance(Graph originalGraph)
        {
            return originalGraph == null ? null : Graph.Clone(originalGraph);
        }

        public void StartBehaviour(Graph newGraph)
        {
            StopBehaviour();
            graph = newGraph;
            StartBehaviour();
        }

        public void StartBehaviour()
        {
            if (graph == null || graph.isRunning)
            {
                return;
            }
            if (!graph.isPaused)
            {
                graph = GetInstance(graph);
            }
            if (blackboard == null)
            {
                blackboard = gameObject.AddComponent<Blackboard>();
            }
            graph.StartGraph(this, blackboard, false);
        }

        public void StopBehaviour()
        {
            if (graph != null)
            {
                graph.Stop(true);
            }
        }

        public void PauseBehaviour()
        {
            if (graph != null)
            {
                graph.Pause();
            }
        }

        public void UpdateBehaviour()
        {
            if (graph != null)
            {
                graph.UpdateGraph();
            }
        }

        void Start()
        {
            startCalled = true;
            if (enableAction == EnableAction.EnableBehaviour)
            {
                StartBehaviour();
            }
        }

        void OnEnable()
        {
            if (startCalled && enableAction == EnableAction.EnableBehaviour)
            {
                StartBehaviour();
            }
        }

        void Update()
        {
            UpdateBehaviour();
        }

        void OnDestroy()
        {
            StopBehaviour();
        }
    }
}
