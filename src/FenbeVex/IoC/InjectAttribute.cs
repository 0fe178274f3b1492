using System;

namespace FenbeVex.IoC
{
    /// <summary>
    /// Marks a field or property that the container fills on injection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
    }
}
