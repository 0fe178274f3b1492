/*
 * Declares an HTTP-style transport with one blocking-style request that returns a NetworkTask, and
 * two callback-based async overloads. One async overload sends a WWWForm and the other sends raw
 * bytes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Core.Network
{
   public interface ITransport
   {
      /// <summary>
      /// Only the url is required here. The content type defaults to application/json, and timeout
      /// and retry attempts default to zero.
      /// </summary>
      NetworkTask Request(string url, WWWForm form = null, IDictionary<string, string> headers = null, string contentType = "application/json", uint timeoutSeconds = 0, uint retryAttempts = 0);
      void RequestAsync(string url, Action<NetworkTask> onDone, WWWForm form = null, IDictionary<string, string> headers = null, string contentType = "application/json", uint timeoutSeconds = 0, uint retryAttempts = 0);
      /// <summary>
      /// The byte array body has no default, unlike the form in the other overload.
      /// </summary>
      void RequestAsync(string url, Action<NetworkTask> onDone, byte[] bytes, IDictionary<string, string> headers = null, string contentType = "application/json", uint timeoutSeconds = 0, uint retryAttempts = 0);
   }
}
