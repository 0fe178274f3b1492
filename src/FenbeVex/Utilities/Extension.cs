/*
 * Small general helpers. They invoke Action delegates only when non-null and copy a string's raw
 * chars to bytes. They also fill properties marked with ExposedPropertyAttribute from named
 * values, split strings at the last occurrence of a character, and add English ordinal suffixes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using FenbeVex.Core.UI;
using FenbeVex.Core.Utilities;
using UnityEngine;

namespace FenbeVex.Utilities
{
    public static class Extension
    {
        /// <summary>
        /// Each Dispatch overload invokes the delegate only when it is non-null, so callers need no
        /// null check for an unsubscribed event.
        /// </summary>
        public static void Dispatch(this Action cb)
        {
            if (cb != null)
            {
                cb();
            }
        }

        public static void Dispatch<T>(this Action<T> cb, T item)
        {
            if (cb != null)
            {
                cb(item);
            }
        }

        public static void Dispatch<T,T1>(this Action<T,T1> cb, T item, T1 item1)
        {
            if (cb != null)
            {
                cb(item, item1);
            }
        }
        public static void Dispatch<T,T1,T2>(this Action<T,T1,T2> cb, T item, T1 item1, T2 item2)
        {
            if (cb != null)
            {
                cb(item, item1, item2);
            }
        }

        public static void Dispatch<T,T1,T2,T3>(this Action<T,T1,T2,T3> cb, T item, T1 item1, T2 item2, T3 item3)
        {
            if (cb != null)
            {
                cb(item, item1, item2, item3);
            }
        }

        /// <summary>
        /// Copies the string's UTF-16 code units as they are, two bytes per char in the machine's
        /// byte order. No encoding is applied, so "ab" gives 4 bytes.
        /// </summary>
        public static byte[] GetBytes(this string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public static void EmptyFunction()
        {
        }

        public static int ToInt(this bool v)
        {
            return v ? 1 : 0;
        }

        /// <summary>
        /// Returns the public properties of targetType that carry attribute T, counting inherited
        /// attributes, keyed by property name.
        /// </summary>
        public static IDictionary<string, PropertyInfo> GetAttributesOf<T>(this Type targetType)
            where T : Attribute
        {
            var attributeType = (typeof(T));
            var props = targetType.GetProperties().FindAll(x => x.IsDefined(attributeType, true));
            var toReturn = new Dictionary<string, PropertyInfo>();
            foreach (var item in props)
            {
                toReturn[item.Name] = item;
            }
            return toReturn;
        }

        /// <summary>
        /// Looks up each exposed property by name in options. When a name appears more than once,
        /// GroupBy followed by Last makes the last entry win. Options with no matching exposed
        /// property are ignored. Writing the value is left to the option's value object.
        /// </summary>
        public static void SetProperties(this object instance, PropertyValue[] options)
        {
            var properties = instance.GetType().GetAttributesOf<ExposedPropertyAttribute>();
            var paramDict = options.GroupBy(x => x.name).ToDictionary(g => g.Key, g => g.Last());
            foreach (var item in properties)
            {
                var prop = item.Value;
                PropertyValue propOption = null;
                if (paramDict.TryGetValue(prop.Name, out propOption))
                {
                    propOption.value.SetValue(prop, instance);
                }
            }
        }

        /// <summary>
        /// Scans from the end for the last c and returns the text before it. For example, ("a.b.c",
        /// '.') gives "a.b". Index 0 is never checked, so the result is empty when c is absent or
        /// appears only at the start.
        /// </summary>
        public static string GetStartingSubstringToLastChar(this string value, char c)
        {
            if (value == null)
            {
                return null;
            }
            var length = 0;
            for (int i = value.Length - 1; i > 0; i--)
            {
                if (value[i] == c)
                {
                    length = i;
                    break;
                }
            }
            return value.Substring(0, length);
        }

        /// <summary>
        /// Returns the text from the last c onward, including c, so ("a.b.c", '.') gives ".c". When
        /// c is absent, length stays 0 and the whole string is returned.
        /// </summary>
        public static string GetEndingSubstringToLastChar(this string value, char c)
        {
            if (value == null)
            {
                return null;
            }
            var length = 0;
            for (int i = value.Length - 1; i > 0; i--)
            {
                if (value[i] == c)
                {
                    length = i;
                    break;
                }
            }
            return value.Substring(length);
        }

        /// <summary>
        /// Numbers below 1 are returned without a suffix. For 112, mod 100 gives 12, which lies in
        /// 11 to 13, so the result is "112th". For 23, the remainders give 3, so the result is
        /// "23rd".
        /// </summary>
        public static string Ordinal(this int number)
        {
            var english = number.ToString();

            if (number < 1)
                return english;
            
            // Take mod 100 for correct number if result was 112th, not 112st
            number %= 100;
            if (number >= 11 && number <= 13)
                return english + "th";

            // If number is less than 11, take mod once more for correct ordinal number
            switch (number % 10)
            {
                case 1:
                    return english + "st";
                case 2:
                    return english + "nd";
                case 3:
                    return english + "rd";
                default:
                    return english + "th";
            }
        }
    }
}
