/*
 * Supplies gesture configs by id to the gesture system, giving the base collection Data/Gestures
 * as its path.
 */
using FenbeVex.Configs;
using UnityEngine;

namespace FenbeVex.GestureSystem
{
    public class GestureConfigCollection : ConfigCollection<GestureConfig>, IGestureConfigCollection
    {
        public override string Path
        {
            get { return "Data/Gestures"; }
        }
    } 
}
