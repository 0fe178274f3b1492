// Stand-in for the maker's server client (GarraNex.Services.MZLibAjax: error logs and problem reports): a backend stand-in
// that keeps what it is sent and answers that it was received.
using System;
using System.Collections.Generic;
using FenbeVex.Core.Network;
using UnityEngine;

namespace GarraNex.Services
{
    public class MZLibAjax
    {
        // Every request received, in order: its name ("log", "problemReport") and its fields.
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Received = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public event Action<NetworkTask> OnDone;

        public NetworkTask Log(string level, string message, string version)
        {
            return Send("log", new Dictionary<string, string> { { "level", level }, { "message", message }, { "version", version } });
        }

        public NetworkTask ProblemReport(string email, string firstName, string lastName, string message, string log, string state, int resetCounter, string versionHistory)
        {
            return Send("problemReport", new Dictionary<string, string>
            {
                { "email", email }, { "firstName", firstName }, { "lastName", lastName }, { "message", message }, { "log", log },
                { "state", state }, { "resetCounter", resetCounter.ToString() }, { "versionHistory", versionHistory }
            });
        }

        NetworkTask Send(string request, Dictionary<string, string> fields)
        {
            Received.Add(new KeyValuePair<string, Dictionary<string, string>>(request, fields));
            // Shows what it received; long fields (the log, the state) by their length.
            var shown = new List<string>();
            foreach (var field in fields)
            {
                shown.Add(field.Key + "=" + (field.Value != null && field.Value.Length > 80 ? "(" + field.Value.Length + " chars)" : "\"" + field.Value + "\""));
            }
            Debug.Log("[backend] received " + request + ": " + string.Join(", ", shown));
            var task = new NetworkTask { success = true, isDone = true, progress = 1f, result = "{\"status\":true}" };
            task.networkYieldInstruction = new WaitUntil(() => true);
            if (OnDone != null)
            {
                OnDone(task);
            }
            return task;
        }
    }
}
