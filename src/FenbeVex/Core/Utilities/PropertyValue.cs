using System;
using FenbeVex.Core.Utilities.SerializableObjects;

namespace FenbeVex.Core.Utilities
{
    /// <summary>
    /// A value a config sets on the exposed property of this name (see Extension.SetProperties).
    /// </summary>
    [Serializable]
    public class PropertyValue
    {
        public string name;
        public UnityObjectWrapper value;
    }
}
