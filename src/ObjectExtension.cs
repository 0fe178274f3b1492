using System.Reflection;
using FenbeVex.Utilities;

public static class ObjectExtension
{
    public static string ToStringExt(this object obj)
    {
        return obj != null ? obj.ToString() : "null";
    }

    public static string ToStringExt(this object obj, string prop)
    {
        if (obj != null)
        {
            var property = obj.GetType().GetProperty(prop);
            if (property != null)
            {
                // Returns the property's current value as text. A
                // null obj or unknown name gives "null".
                return property.GetValue(obj, null).ToStringExt();
            }
        }
        return "null";
    }
}
