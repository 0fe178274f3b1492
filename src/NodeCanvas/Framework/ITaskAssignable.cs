/*
 * Implemented by anything that holds one settable Task.
 */
using UnityEngine;

namespace NodeCanvas.Framework
{
    public interface ITaskAssignable
    {
        Task task { get; set; }
    }
}
