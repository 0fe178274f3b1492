/*
 * Declares a UIView subclass that adds no fields or behavior of its own.
 */
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.NavigationSystem
{
    public class NavigationDropdownCanvasView : UIView
    {
    }

    
}
