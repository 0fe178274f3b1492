/*
 * Lets enum members carry a display string: StringValueAttribute holds the text, and ToValueString
 * finds it by reflection on the member's field. If the member has no such attribute, ToValueString
 * falls back to the enum's own name.
 */
using System;
using System.Reflection;

namespace FenbeVex.Core.Utilities.Extensions.Enums
{
    public class StringValueAttribute : Attribute
    {
        #region Properties

        public string StringValue { get; protected set; }

        #endregion

        public StringValueAttribute(string value)
        {
            this.StringValue = value;
        }
    }

    public static class EnumStringValueExtention
    {
        public static string ToValueString(this Enum value)
        {
            Type type = value.GetType();
            FieldInfo fieldInfo = type.GetField(value.ToString());

            StringValueAttribute[] attribs =
                fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];
            // Only the first attribute found is used. Without one, the plain member name from
            // ToString is returned.
            string retVal = attribs != null && attribs.Length > 0 ? attribs[0].StringValue : value.ToString();

            return retVal;
        }
    }
}
