/*
 * Declares three overloads that instantiate a NodeCanvas FSM as a named GameObject under a parent
 * transform. The source can be an asset path, an FSM object, or an FSM with a string-keyed
 * parameter dictionary.
 */
using System.Collections.Generic;
using NodeCanvas.StateMachines;
using UnityEngine;

namespace FenbeVex.Game.StateMachines
{
    public interface IStateMachineHelper
    {
        GameObject InstantiateStateMachine(string name, string assetPath, Transform parent);
        GameObject InstantiateStateMachine(string name, FSM fsm, Transform parent);
        /// <summary>
        /// parameters is a dictionary of untyped values, so each value's type is known only at the
        /// point where it is read.
        /// </summary>
        GameObject InstantiateStateMachine(string name, FSM fsm, Transform parent, Dictionary<string, object> parameters);
    }
}
