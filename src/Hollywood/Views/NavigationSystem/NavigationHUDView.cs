/*
 * Adds nothing to NavigationView and uses all of its behavior unchanged.
 */
using FenbeVex.SceneSystem;
using UnityEngine;

namespace Hollywood.Views.NavigationSystem
{
    public class NavigationHUDView : NavigationView
    {
    }
}
