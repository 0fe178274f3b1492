/*
 * Sends POST requests through UnityWebRequest, running each one as a coroutine started via
 * CoroutineExecutor. Request returns its NetworkTask at once and exposes a WaitForFlag as
 * networkYieldInstruction that is completed when the routine reports. The RequestAsync overloads
 * pass the caller's onDone instead. RequestRoutine is shared by every entry point: it builds the
 * request, polls it once per frame for progress, cancellation and timeout, retries failed attempts
 * and fills the task before dispatching it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Core.Utilities;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Networking;

namespace FenbeVex.Core.Network
{
    public class UnityWebRequestTransport : ITransport
    {
        public UnityWebRequestTransport()
        {
            
        }
        /// <summary>
        /// Sends an http POST request asyncronously using UnityWebRequestTransport
        /// </summary>
        public NetworkTask Request(
            string url,
            WWWForm form = null,
            IDictionary<string, string> headers = null,
            string contentType = "application/json",
            uint timeoutSeconds = 5,
            uint retryAttempts = 1)
        {
            var task = new NetworkTask();
            var waitForRequest = new WaitForFlag();
            task.networkYieldInstruction = waitForRequest;
            
            // A null form becomes an empty array, so the upload handler is given an array in every
            // case.
            var bytes = form == null ? new byte[] {} : form.data; 
            
            // The callback ignores its argument; callers read the outcome from the returned task
            // once the flag completes.
            var routine = RequestRoutine(task, url, bytes, headers, contentType, timeoutSeconds, retryAttempts, x =>
            {           
                waitForRequest.Complete();
            });
            
            CoroutineExecutor.StartCoroutine(routine);
            return task;
        }

        /// <summary>
        /// Sends an http POST request asyncronously using UnityWebRequestTransport
        /// </summary>
        public void RequestAsync(
            string url,
            Action<NetworkTask> onDone,
            byte[] bytes,
            IDictionary<string, string> headers = null,
            string contenType = "application/json",
            uint timeoutSeconds = 0,
            uint retryAttempts = 0)
        {
            CoroutineExecutor.StartCoroutine(RequestRoutine(new NetworkTask(), url, bytes, headers, contenType, 
                timeoutSeconds, retryAttempts, onDone));
        }

        public void RequestAsync(
            string url,
            Action<NetworkTask> onDone,
            WWWForm form = null,
            IDictionary<string, string> headers = null,
            string contenType = "application/json",
            uint timeoutSeconds = 0,
            uint retryAttempts = 0)
        {
            var bytes = form == null ? new byte[] {} : form.data;
            CoroutineExecutor.StartCoroutine(RequestRoutine(new NetworkTask(), url, bytes, headers, contenType, 
                timeoutSeconds, retryAttempts, onDone));
        }

        /// <summary>
        /// Makes at most 1 + retryAttempts attempts: with retryAttempts = 1 a failure sets
        /// retryCounter to 1, 1 &lt;= 1 allows a second try, and a second failure makes it 2 and
        /// ends the loop.
        /// </summary>
        IEnumerator RequestRoutine(
            NetworkTask task,
            string url,
            byte[] bytes,
            IDictionary<string, string> headers = null,
            string contentType = "application/json",
            uint timeoutSeconds = 5,
            uint retryAttempts = 1,
            Action<NetworkTask> onDone = null)
        {

            int retryCounter = 0;
            bool timeoutHappened;
            bool cancelled = false;
            UnityWebRequest www;

            do
            {
                // The string-body upload handler that Post creates is replaced just below, so the
                // body sent is bytes labelled with contentType.
                www = UnityWebRequest.Post(url, "POST");
                
                //hack to avoid GC collection while still being used by native code
                task.UploadHandlerRaw = new UploadHandlerRaw(bytes);
                task.UploadHandlerRaw.contentType = contentType;
                www.uploadHandler = task.UploadHandlerRaw;
                
                if (headers != null)
                {
                    foreach (var nameValue in headers)
                    {
                        www.SetRequestHeader(nameValue.Key, nameValue.Value);
                    }
                }

                // Time.realtimeSinceStartup ignores Time.timeScale, so the timeout keeps running
                // while the game is paused; the start is reset per attempt, so 5 seconds with one
                // retry can wait about 10 seconds in total.
                var startTime = Time.realtimeSinceStartup;
                
                www.SendWebRequest();
                
                timeoutHappened = false;
                
                while (!www.isDone && !timeoutHappened)
                {
                    task.progress = www.downloadProgress;

                    if (!task.Cancelled)
                    {
                        yield return null;
                    }
                    else
                    {
                        cancelled = true;
                        break;
                    }

                    // Evaluated only after a frame has passed; timeoutSeconds = 0 disables the
                    // timeout.
                    timeoutHappened = timeoutSeconds > 0 && (Time.realtimeSinceStartup - startTime) >= timeoutSeconds;
                }

                if (cancelled)
                {
                    break;
                }
                
                if (!timeoutHappened && string.IsNullOrEmpty(www.error))
                {
                    task.result = www.downloadHandler.text;
                    task.bytes = www.downloadHandler.data;
                    task.progress = www.downloadProgress;
                    task.success = true;
                    task.isDone = www.isDone;
                    onDone.Dispatch(task);
                    yield break;
                }

                retryCounter += 1;
            } while (retryCounter <= retryAttempts);
            
            // Reached after every attempt has failed or after cancellation; only error and success
            // are set here.
            task.error = timeoutHappened ? "Timeout" : www.error;
            task.success = false;
            onDone.Dispatch(task);
        }
    }
}
