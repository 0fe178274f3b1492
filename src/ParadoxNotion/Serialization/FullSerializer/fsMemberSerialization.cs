namespace ParadoxNotion.Serialization.FullSerializer
{
    /// <summary>
    /// Default behavior for serializing members and properties.
    /// </summary>
    public enum fsMemberSerialization
    {
        /// <summary>
        /// OptIn is 0, the default value of a field of this type.
        /// </summary>
        OptIn,
        OptOut,
        Default
    }
}
