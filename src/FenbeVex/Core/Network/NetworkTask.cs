using System;
using UnityEngine.Networking;
using UnityEngine;

namespace FenbeVex.Core.Network
{
    /// <summary>
    /// Generic network task for storing network results
    /// </summary>
    public class NetworkTask
    {
        public string error;
        public string result;
        public byte[] bytes;
        public bool success;
        public bool isDone;

        public float progress;

        /// <summary>
        /// HACK: NetworkTask needs to hold onto this reference to prevent the GC from collecting/destroying the
        /// handler while its still being used for web requests. If the handler gets destroyed its a fatal error for
        /// Unity
        /// </summary>
        internal UploadHandlerRaw UploadHandlerRaw;

        public CustomYieldInstruction networkYieldInstruction;

		/// <summary>
		/// Only ever set to true, never reset.
		/// </summary>
		bool cancelled;
		public bool Cancelled { get { return cancelled; } }

		/// <summary>
		/// Only raises a flag. The transports check it once per frame while waiting, so it has no
		/// effect after completion.
		/// </summary>
		public void Cancel()
		{
			cancelled = true;
		}
    }
}
