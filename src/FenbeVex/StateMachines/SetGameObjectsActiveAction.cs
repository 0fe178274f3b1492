/*
 * Graph action that sets every GameObject in a blackboard list active or inactive from one shared
 * flag, then ends immediately; an empty list changes nothing.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
    public class SetGameObjectsActiveAction : GameAction
    {
        [BlackboardOnly] [NotNull] public BBParameter<List<GameObject>> gameObjects;

        public BBParameter<bool> active;

        protected override void OnExecute()
        {
            foreach (GameObject obj in gameObjects.value)
            {
                obj.SetActive(active.value);
            }

            EndAction();
        }
    }
}
