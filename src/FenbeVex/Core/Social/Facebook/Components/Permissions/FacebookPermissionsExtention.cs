/*
 * Converts FacebookPermissions flags to and from Facebook permission names through one static map
 * of three names. It also offers a helper that tests flags.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Core.Social.Facebook.Components.Permissions
{
    public static class FacebookPermissionsExtention
    {
        static private Dictionary<string, FacebookPermissions> permistionMap;

        static FacebookPermissionsExtention() {
            permistionMap = new Dictionary<string, FacebookPermissions>();
            permistionMap["public_profile"] = FacebookPermissions.PublicProfile;
            permistionMap["user_friends"] = FacebookPermissions.UserFriends;
            permistionMap["email"] = FacebookPermissions.Email;
        }

        public static List<string> GetAsStringList(this FacebookPermissions permisions) {
            List<string> permistionList = new List<string>();

            if (permisions == FacebookPermissions.None) {
                return permistionList;
            }

            // Only mapped flags produce names, so bits outside the map are ignored. Names come out
            // in the map's enumeration order.
            foreach (KeyValuePair<string, FacebookPermissions> keyValue in permistionMap) {
                if (permisions.ContainsFlag(keyValue.Value)) {
                    permistionList.Add(keyValue.Key);
                }
            }

            return permistionList;
        }

        public static FacebookPermissions SetAsStringList(this FacebookPermissions permisions, IEnumerable<string> permistionList) {
            // The incoming value is discarded, so the result depends only on the list; a null list
            // gives None.
            permisions = FacebookPermissions.None;

            if (permistionList == null) {
                return permisions;
            }

            foreach (string key in permistionList) {
                if (permistionMap.ContainsKey(key)) {
                    permisions |= permistionMap[key];
                }
                else {
                    Debug.LogWarning("Permission Key does not exist: " + key);
                }
            }

            return permisions;
        }

        public static bool ContainsFlag(this FacebookPermissions originalPermisions, FacebookPermissions comparePermistions)
        {
            // True only when every bit of the second value is set. E.g. PublicProfile|Email
            // contains Email but not Email|UserFriends, and any value contains None.
            return (originalPermisions & comparePermistions) == comparePermistions;
        }

        /// <summary>
        /// Joins the names with "; ". Call it through the class, because p.ToString() binds to the
        /// enum's own instance method.
        /// </summary>
        public static string ToString(this FacebookPermissions originalPermisions) {
            return string.Join("; ", originalPermisions.GetAsStringList().ToArray());
        }
    }
}
