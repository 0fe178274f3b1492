/*
 * Reads version numbers from raw JSON state text and tells encrypted state bytes from plain JSON
 * by their first byte.
 */
using Newtonsoft.Json.Linq;
using System;

namespace FenbeVex.Core.StorageSystem
{
    public class StateHelper : IStateHelper
    {
        public int GetStateVersion(string rawState)
        {
            JObject json;
            try
            {
                json = JObject.Parse(rawState);
            }
            catch
            {
                // Text that does not parse as a JSON object counts as version 0, the same as a
                // missing stateVersion field.
                return 0;
            }

            JToken versionToken = json["stateVersion"];
            if (versionToken != null)
            {
                // A value that is present but cannot convert to int throws instead of returning 0.
                return (int)versionToken;
            }

            return 0;
        }

        public int GetDataVersion(string rawState)
        {
            JObject json;
            try
            {
                json = JObject.Parse(rawState);
            }
            catch
            {
                return 0;
            }

            JToken versionToken = json["dataVersion"];
            if (versionToken != null)
            {
                return (int)versionToken;
            }

            return 0;
        }

        public bool IsEncrypted(byte[] data)
        {
            if (data.Length == 0)
            {
                return false;
            }

            char firstChar = Convert.ToChar(data[0]);

            // Only a first byte of '{' counts as plain JSON, so {"stateVersion":3} reads as
            // unencrypted, while leading whitespace or a byte order mark makes plain text read as
            // encrypted.
            return firstChar != '{';
        }
    }
}
