/*
 * Declares a cache of photos keyed by name. A photo is set up either from a booth name plus a
 * width and height, or from a PhotoRecord. Photos can be fetched, checked for, invalidated one at
 * a time, or cleared.
 */
using System;
using UnityEngine;

namespace FenbeVex.Graphic.PhotoBoothItems
{
    public interface IPhotoCache
    {
        void SetupPhoto(string photoName, string photoBoothName, int width, int height);
        void SetupPhoto(string photoName, PhotoRecord photoRecord);
        void InvalidatePhoto(string photoName);
        /// <summary>
        /// GetPhoto returns nothing directly; the Sprite arrives through onDone.
        /// </summary>
        void GetPhoto(string photoName, Action<Sprite> onDone);
        bool HasPhoto(string photoName);
        void Clear();
    }
}
