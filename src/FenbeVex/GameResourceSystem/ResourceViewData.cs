/*
 * Pairs a sprite with display text for showing a resource.
 */
using UnityEngine;
using FenbeVex.Patterns;

namespace FenbeVex.GameResourceSystem
{
    public class ResourceViewData : IStruct
    {
        public Sprite sprite;
        public string text;
    }
}
