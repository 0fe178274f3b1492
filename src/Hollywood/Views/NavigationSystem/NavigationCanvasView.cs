/*
 * Adds nothing to NavigationView and uses all of its behavior unchanged.
 */
using FenbeVex.SceneSystem;

namespace Hollywood.Views.NavigationSystem
{
    public class NavigationCanvasView : NavigationView
    {
    }
}
