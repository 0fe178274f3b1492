/*
 * Sends requests with Unity's WWW class, each run as a coroutine through CoroutineExecutor.
 * Request returns the task at once with a WaitForFlag as its networkYieldInstruction, completed
 * when the routine reports, while the RequestAsync overloads report to the caller's onDone.
 * RequestRoutine polls each attempt once per frame for progress, cancellation and timeout, and
 * retries up to retryAttempts more times before reporting failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Core.Utilities;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Core.Network
{
    /// <summary>
    /// Transport layer that uses WWW
    /// </summary>
    public class WWWTransport : ITransport
    {
        public WWWTransport()
        {

        }

        public NetworkTask Request(
            string url,
            WWWForm form = null,
            IDictionary<string, string> headers = null,
            string contentType = "application/json",
            uint timeoutSeconds = 5,
            uint retryAttempts = 1)
        {
            // A null form passes null data to WWW, where UnityWebRequestTransport passes an empty
            // array.
            byte[] bytes = form == null ? null : form.data;
            NetworkTask task = new NetworkTask();
            WaitForFlag waitForRequest = new WaitForFlag();
            task.networkYieldInstruction = waitForRequest;

            var routine = RequestRoutine(task, url, bytes, headers, contentType, timeoutSeconds, retryAttempts, x =>
            {
                waitForRequest.Complete();
            });

            CoroutineExecutor.StartCoroutine(routine);
            return task;
        }


        /// <summary>
        /// Defaults of zero mean no timeout and a single attempt, unlike Request's 5 seconds and
        /// one retry.
        /// </summary>
        public void RequestAsync(
            string url,
            Action<NetworkTask> onDone,
            byte[] data,
            IDictionary<string, string> headers = null,
            string contentType = "application/json",
            uint timeoutSeconds = 0,
            uint retryAttempts = 0)
        {
            CoroutineExecutor.StartCoroutine(RequestRoutine(new NetworkTask(), url, data, headers, contentType,
                timeoutSeconds, retryAttempts, onDone));
        }
        
        /// <summary>
        /// Sends an http POST request asyncronously using WWWTransport
        /// </summary>
        public void RequestAsync(
            string url,
            Action<NetworkTask> onDone,
            WWWForm form = null,
            IDictionary<string, string> headers = null,
            string contentType = "application/json",
            uint timeoutSeconds = 0,
            uint retryAttempts = 0)
        {
            byte[] data = form == null ? null : form.data;
            CoroutineExecutor.StartCoroutine(RequestRoutine(new NetworkTask(), url, data, headers, contentType, 
                timeoutSeconds, retryAttempts, onDone));
        }

        /// <summary>
        /// A WWW request routine for asyncronous networking
        /// </summary>
        IEnumerator RequestRoutine(
            NetworkTask task,
            string url,
            byte[] data = null,
            IDictionary<string, string> headers = null,
            string contentType = "application/json",
            uint timeoutSeconds = 5,
            uint retryAttempts = 1,
            Action<NetworkTask> onDone = null)
        {
            int retryCounter = 0;
            WWW www;
            bool timeoutHappened = false;

            // WWW does not like headers being null
            var headersPayload = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);

            // The header copy is made once and reused by every attempt, so later changes to the
            // caller's dictionary do not reach the request.
            do
            {
                // The start time is taken per attempt; with timeoutSeconds = 5 and retryAttempts =
                // 1 a request can wait about 10 seconds before failing.
                float startTime = Time.realtimeSinceStartup;
                www = new WWW(url, data, headersPayload);
                timeoutHappened = false;

                while (!www.isDone && !timeoutHappened)
                {
                    task.progress = www.progress;

                    if (!task.Cancelled)
                    {
                        yield return null;
                    }
                    else
                    {
                        // Cancelling ends the routine here; onDone still runs, so the task
                        // gets no error and no result.
                        onDone.Dispatch(task);
                        yield break;
                    }

                    // timeoutSeconds = 0 disables the check, and it runs only after the routine
                    // has yielded a frame.
                    timeoutHappened = timeoutSeconds > 0 && (Time.realtimeSinceStartup - startTime) >= timeoutSeconds; 
                }
                
                // A timed-out attempt counts as failed even when WWW reported no error.
                if (!timeoutHappened && string.IsNullOrEmpty(www.error))
                {
                    task.result = www.text;
                    task.bytes = www.bytes;
                    task.progress = www.progress;
                    task.success = true;
                    task.isDone = www.isDone;
                    onDone.Dispatch(task);
                    yield break;
                }

                // retryCounter runs from 0 to retryAttempts, so retryAttempts = 2 allows three
                // attempts.
                retryCounter += 1;
            } while (retryCounter <= retryAttempts);
            
            // The timeout message includes the limit, e.g. "Timeout (5s)"; otherwise the last
            // attempt's WWW error is reported.
            task.error = timeoutHappened ? $"Timeout ({timeoutSeconds}s)" : www.error;
            task.success = false;
            onDone.Dispatch(task);
        }
    }
}
