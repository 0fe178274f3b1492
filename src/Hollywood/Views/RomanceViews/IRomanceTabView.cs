/*
 * Exposes only a Transform; the name matches Component.transform, so a MonoBehaviour implements it
 * without extra code.
 */
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceTabView
    {
        Transform transform { get; }
    }
}
