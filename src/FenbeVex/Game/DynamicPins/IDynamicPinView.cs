/*
 * Declares a pin view that exposes its Transform and raises an event carrying the view itself when
 * it is destroyed.
 */
using System;
using UnityEngine;

namespace FenbeVex.Game.DynamicPins
{
    public interface IDynamicPinView
    {
        event Action<IDynamicPinView> OnViewDestroy;
        /// <summary>
        /// The lower-case name matches Component.transform, so a MonoBehaviour satisfies this
        /// member without extra code.
        /// </summary>
        Transform transform { get; }
    }
}
