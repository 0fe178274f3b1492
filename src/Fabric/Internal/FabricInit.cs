/*
 * Empty MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

namespace Fabric.Internal
{
    public class FabricInit : MonoBehaviour
    {
    }
}
