/*
 * Serves canned responses in place of a real transport: Add maps a request URL to a response
 * string, and each request method looks that string up and returns an already finished NetworkTask
 * carrying it. Nothing is sent, and the form, body, headers, content type, timeout and retry
 * arguments are ignored.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Core.Network
{
    public class MockTransport : ITransport
    {
        ITransport transport;
        readonly IDictionary<string, string> map = new Dictionary<string, string>();

        public MockTransport()
        {

        }

        public NetworkTask Request(
            string url,
            WWWForm form = null,
            IDictionary<string, string> headers = null,
            string contentType = "application/json",
            uint timeoutSeconds = 0,
            uint retryAttempts = 0)
        {
            return GetResponse(url, null);
        }

        public void RequestAsync(
            string url,
            Action<NetworkTask> onDone,
            WWWForm form = null,
            IDictionary<string, string> headers = null,
            string contentType = "application/json",
            uint timeoutSeconds = 0,
            uint retryAttempts = 0)
        {
            GetResponse(url, onDone);
        }

        public void RequestAsync(
            string url,
            Action<NetworkTask> onDone,
            byte[] bytes,
            IDictionary<string, string> headers = null,
            string contentType = "application/json",
            uint timeoutSeconds = 0,
            uint retryAttempts = 0)
        {
            GetResponse(url, onDone);
        }

        /// <summary>
        /// Backed by a Dictionary, so adding a request URL that is already mapped throws
        /// ArgumentException.
        /// </summary>
        public void Add(string requestUrl, string responseUrl)
        {
            map.Add(requestUrl, responseUrl);
        }


        /// <summary>
        /// An unmapped URL yields an empty result and empty bytes, yet success is still true;
        /// onDone is dispatched before the task is returned.
        /// </summary>
        private NetworkTask GetResponse(string requestUrl, Action<NetworkTask> onDone = null)
        {
            string responseUrl = !map.ContainsKey(requestUrl) ? string.Empty : map[requestUrl];

            var task = new NetworkTask();
            task.result = responseUrl;
            // ASCII encoding turns each non-ASCII character into '?' in bytes, while result keeps
            // the original string.
            task.bytes = Encoding.ASCII.GetBytes(responseUrl);
            task.progress = 1;
            task.success = true;
            task.isDone = true;

            onDone.Dispatch(task);

            return task;
        }
    }
}
