/*
 * Implemented by holders of a settable nested Graph, which can also return an array of Graph
 * instances.
 */
using ParadoxNotion;
using ParadoxNotion.Serialization;

namespace NodeCanvas.Framework
{
    public interface IGraphAssignable
    {
        Graph nestedGraph { get; set; }
        Graph[] GetInstances();
    }
}
