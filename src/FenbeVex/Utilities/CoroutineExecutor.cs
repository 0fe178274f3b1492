/*
 * Runs coroutines on a shared hidden host object or on a given MonoBehaviour. The constructor
 * finds or creates a "CoroutineExecutor" GameObject with a CoroutineView and stores itself
 * statically. It must run before the static methods are used.
 */
using System.Collections;
using UnityEngine;

namespace FenbeVex.Utilities {
	public class CoroutineExecutor {
		public class CoroutineItem {
			public Coroutine coroutine { get; private set; }
			public MonoBehaviour owner { get; private set; }

			public CoroutineItem(Coroutine coroutine, MonoBehaviour owner) {
				this.coroutine = coroutine;
				this.owner = owner;
			}

			public void Clear() {
				coroutine = null;
				owner = null;
			}
		}

		private static CoroutineExecutor inst;

		private GameObject go;
		private MonoBehaviour comp;

		private static MonoBehaviour coroutineView;

		public CoroutineExecutor () {
			go = GameObject.Find("CoroutineExecutor");
			if (go == null) {
				go = new GameObject("CoroutineExecutor");
			}

			comp = go.GetComponent<CoroutineView>();
			if (comp == null) {
				comp = go.AddComponent<CoroutineView>();
			}

			coroutineView = comp;

			inst = this;
		}

		/// <summary>
		/// With no owner, the coroutine runs on the shared CoroutineView. The returned item records
		/// the owner so stopping targets the same component.
		/// </summary>
		public static CoroutineItem StartCoroutine(IEnumerator routine, MonoBehaviour owner = null) {
			owner = owner ?? inst.comp;
			var coroutine = owner.StartCoroutine(routine);
			return new CoroutineItem(coroutine, owner);
		}

		public static void StopCoroutine(CoroutineItem routine) {
			// This amounts to routine and the shared view both being non-null. Once the host
			// object is destroyed, Unity's null check skips the stop.
			if (routine != null && (routine == null || coroutineView != null))
				routine.owner.StopCoroutine(routine.coroutine);
		}
	}
}
