/*
 * Stores one serializable value (a string, a bool or a Unity object) and assigns it to a reflected
 * property of an instance. isString takes precedence over isBool, and obj is assigned only when
 * both flags are false and it is non-null; otherwise nothing is set.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace FenbeVex.Core.Utilities.SerializableObjects
{
    [Serializable]
    public class UnityObjectWrapper
    {
        public UnityEngine.Object obj;
        public string text;
        public bool booleanVal;
        public bool isString;
        public bool isBool;

        public void SetValue(PropertyInfo prop, object instance)
        {
            try
            {
                if (isString)
                {
                    prop.SetValue(instance, text, null);
                }
                else if (isBool)
                {
                    prop.SetValue(instance, booleanVal, null);
                }
                else if (obj != null)
                {
                    prop.SetValue(instance, obj, null);
                }
            }
            catch (Exception e)
            {
                // Rethrows with the property name and both flags, keeping the original reflection
                // error as the inner exception.
                var message = "Problems assigning {0}. IsString {1}, IsBool {2}";
                var err = String.Format(message, prop.Name, isString, isBool);
                throw new Exception(err, e);
            }
        }
    }
}
