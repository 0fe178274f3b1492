/*
 * An act that is already finished and successful: Complete and Success read true, Cancelled and
 * Uninited false, and Uninit does nothing. TriggerOnComplete runs a non-null handler at once with
 * this instance and returns itself.
 */
#region

using System;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;

#endregion

namespace FenbeVex.Core.SocialSystem.Messaging {
	public class SuccessAct : IAct, IUninitable {
		#region IUninitable implementation

		public bool Uninited {
			get { return false; }
		}

		public void Uninit() {
		}

		#endregion

		#region IAct implementation

		public bool Complete {
			get { return true; }
		}

		public bool Success {
			get { return true; }
		}

		public bool Cancelled {
			get { return false; }
		}

		public string ErrorMessage { get; private set; }

		public IAct TriggerOnComplete<T>(Action<T> handler) where T : IAct {
			if (handler == null)
				return this;

			// The cast to T throws InvalidCastException if T is an IAct type SuccessAct cannot
			// convert to.
			Action<IAct> act = parameter =>
				handler((T) parameter);

			act(this);

			return this;
		}

		#endregion
	}
}
