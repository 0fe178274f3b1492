/*
 * View implementing IUIView and IMonoBehaviour that adds no members of its own.
 */
using FenbeVex.Core.UI;
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.UI
{
    public class VisualEffectsView : View, IUIView, IMonoBehaviour
    {
    }
}
