/*
 * Turns an ID string into an uppercase hexadecimal MD5 digest; by default the ID is the device's
 * unique identifier. One MD5 instance is created in the static constructor and shared by every
 * call.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace FenbeVex.Core.Utilities
{
    public static class UUID
	{
        private static MD5 md5;
        static UUID()
        {
            md5 = MD5.Create();
        }

        /// <summary>
        /// Generate MD5 string from device unique ID
        /// </summary>
        public static string Get()
        {
            string uniqueID = SystemInfo.deviceUniqueIdentifier;
            return Get(uniqueID);
        }

        /// <summary>
        /// Generate MD5 string from custom ID
        /// </summary>
        public static string Get(string id)
        {
            if (id == null)
            {
                throw new Exception("parameter id must not be null");
            }

            byte[] idBytes = Encoding.UTF8.GetBytes(id);
            byte[] md5Bytes = md5.ComputeHash(idBytes);

            string md5String = string.Empty;
            // Each of the 16 digest bytes becomes two uppercase hex digits through "X2", so byte
            // 10 gives "0A" and the result is 32 characters long.
            foreach (byte md5Byte in md5Bytes)
            {
                md5String += md5Byte.ToString("X2");
            }

            if (md5String == string.Empty)
            {
                throw new Exception(string.Format("md5String must not be empty, id: {0}, idBytes: {1}, md5Bytes: {2}", id, idBytes.Length, md5Bytes.Length));
            }

            return md5String;
        }
    }
}
