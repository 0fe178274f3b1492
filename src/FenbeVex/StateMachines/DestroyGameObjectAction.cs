/*
 * Destroys the GameObject held in the blackboard variable, if there is one, and always ends with
 * success.
 */
using UnityEngine;
using NodeCanvas.Framework;
using FenbeVex.IoC;

namespace FenbeVex.StateMachines
{
	public class DestroyGameObjectAction : GameAction
	{
		public BBParameter<GameObject> gameObject;

		protected override string info {get {return "Destroy gameObject " + gameObject; } }

		protected override void OnExecute()
		{
			// Unity's bool conversion is false both for null and for an object that has already
			// been destroyed, so either case is skipped.
			if(gameObject.value)
			{
				Object.Destroy(gameObject.value);
			}

			EndAction(true);
		}
	}
}
