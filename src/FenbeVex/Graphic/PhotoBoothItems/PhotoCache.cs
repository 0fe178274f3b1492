/*
 * Keeps named photo descriptions and renders their sprites lazily through a temporary photo booth.
 * A record is registered with SetupPhoto, either by booth name and size or as a whole record.
 * GetPhoto renders a record on first request, or again after InvalidatePhoto clears its sprite,
 * and it stores the sprite on the record for reuse. Each render creates a booth, dresses it if
 * needed, captures a texture, wraps it in a centered sprite and destroys the booth.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.Graphic.PhotoBoothItems
{
    public class PhotoRecord
    {
        public Sprite Photo;

        public string PhotoBoothName;

        public int Width;

        public int Height;

        public IList<ClothesConfig> clothes;

        public IList<ColorConfig> colors;
    }

    public class PhotoCache : Injectable, IPhotoCache
    {
        [Inject]
        private IPhotoBoothFactory photoBoothFactory;

        Dictionary<string, PhotoRecord> photosMap = new Dictionary<string, PhotoRecord>();

        public void SetupPhoto(string photoName, string photoBoothName, int width, int height)
        {
            // An existing record is updated in place, so it keeps any cached sprite and outfit.
            if (!photosMap.TryGetValue(photoName, out var photoRecord))
            {
                photoRecord = new PhotoRecord();
                photosMap.Add(photoName, photoRecord);
            }

            photoRecord.PhotoBoothName = photoBoothName;
            photoRecord.Width = width;
            photoRecord.Height = height;
        }

        public void SetupPhoto(string photoName, PhotoRecord photoRecord)
        {
            photosMap[photoName] = photoRecord;
        }

        public void InvalidatePhoto(string photoName)
        {
            if (!photosMap.TryGetValue(photoName, out var photoRecord))
            {
                return;
            }

            // Only the sprite is dropped and the record stays, so the next GetPhoto call renders
            // it again.
            photoRecord.Photo = null;
        }

        public void GetPhoto(string photoName, Action<Sprite> onDone)
        {
            if (!photosMap.TryGetValue(photoName, out var record))
            {
                // An unregistered name throws instead of calling back.
                throw new Exception($"[PhotoCache] Can't find photo with name {photoName}");
            }

            if (record.Photo == null)
            {
                TakePicture(record, sprite =>
                {
                    record.Photo = sprite;
                    onDone.Dispatch(sprite);
                });
                return;
            }

            onDone.Dispatch(record.Photo);
        }

        public bool HasPhoto(string photoName)
        {
            return photosMap.ContainsKey(photoName);
        }

        public void Clear()
        {
            photosMap.Clear();
        }

        private void TakePicture(PhotoRecord record, Action<Sprite> onDone)
        {
            photoBoothFactory.CreatePhotoBooth(record.PhotoBoothName, booth =>
            {
                // Dressing is skipped only when both lists are null. Either list alone triggers
                // it, and the other one is passed as null.
                if (record.clothes != null || record.colors != null)
                {
                    booth.SetClothesAndColors(record.clothes, record.colors);
                }
                var tex = booth.TakePicture(record.Width, record.Height);
                var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                // The texture outlives the booth because TakePicture copied its pixels out.
                UnityEngine.Object.DestroyImmediate(booth.gameObject);
                onDone.Invoke(sprite);
            });
        }
    }
}
