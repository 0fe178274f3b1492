// Stand-in for NodeCanvas's standard task library: FindWithName (GameObject), as the FSM data uses it.
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    // Saves the active GameObject of that name (null when there is none) and ends.
    public class FindWithName : ActionTask
    {
        public BBParameter<string> gameObjectName;
        [BlackboardOnly] public BBParameter<GameObject> saveAs;

        protected override string info { get { return "Find " + gameObjectName + " as " + saveAs; } }

        protected override void OnExecute()
        {
            saveAs.value = GameObject.Find(gameObjectName.value);
            EndAction(true);
        }
    }
}
