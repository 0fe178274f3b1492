/*
 * Declares creation of a named photo booth, delivered through the onDone callback instead of a
 * return value.
 */
using System;

namespace FenbeVex.Graphic.PhotoBoothItems
{
    public interface IPhotoBoothFactory
    {
        void CreatePhotoBooth(string boothName, Action<PhotoBooth> onDone);
    }
}
