/*
 * View subclass that adds no members; all behaviour comes from View.
 */
using FenbeVex.IoC.MCVS;
using UnityEngine;

namespace FenbeVex.UI
{
    public class UICanvasView : View
    {
    }
}
