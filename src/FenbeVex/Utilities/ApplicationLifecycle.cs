/*
 * Holds pause and quit events and raises them when its Dispatch methods are called.
 */
using System;

namespace FenbeVex.Utilities {
	public class ApplicationLifecycle : IApplicationLifecycle {
		public event Action<bool> OnPause;
		public event Action OnQuit;

		public void DispatchOnPause(bool state) {
			OnPause.Dispatch(state);
		}

		public void DispatchOnQuit() {
			OnQuit.Dispatch();
		}
	}
}
