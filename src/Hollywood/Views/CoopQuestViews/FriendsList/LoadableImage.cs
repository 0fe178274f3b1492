/*
 * An Image that shows a sprite downloaded from a URL, backed by a static cache of up to 12 sprites
 * shared by all instances. A non-null `www` means a download is in flight. Load ignores a repeated
 * URL, stops any earlier download, and either uses a cached sprite or starts FetchPicture on
 * CoroutineExecutor. When the cache is full, UpdateTexture evicts the oldest entry.
 */
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CoopQuestViews.FriendsList
{
    public class LoadableImage : Image
    {
        private const int CacheCap = 12;

        private WWW www;
        private string url;

        /// <summary>
        /// The cache and queue hold the same keys, with the queue in insertion order; eviction
        /// depends on the two staying in step.
        /// </summary>
        private static Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>(CacheCap);
        private static Queue<string> queue = new Queue<string>(CacheCap);

        private CoroutineExecutor.CoroutineItem coroutineItem;

        private Texture loadedTexture;

        public void Load(string url)
        {
            if (this.url == url)
                return;

            this.url = url;

            // Stops the earlier fetch so its result cannot overwrite the new URL's sprite; the old
            // sprite stays visible until it is replaced.
            if (IsLoading || IsReady)
                Release();

            if (cache.ContainsKey(url))
            {
                sprite = cache[url];
                return;
            }

            // A cache miss keeps the current sprite until the download completes.
            coroutineItem = CoroutineExecutor.StartCoroutine(FetchPicture(url));
        }

        public void Release()
        {
            if (coroutineItem != null)
            {
                CoroutineExecutor.StopCoroutine(coroutineItem);
            }

            if (IsLoading)
            {
                www = null;
            }
        }

        private IEnumerator FetchPicture(string url)
        {
            www = new WWW(url);
            yield return www;

            // On a download error the sprite is left unchanged.
            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }

            // False if Release ran during the download, in which case the texture is discarded.
            if (IsLoading)
            {
                var texture = www.texture;
                texture.name = url;
                UpdateTexture(texture);
            }
        }

        private void UpdateTexture(Texture2D texture)
        {
            if (texture == null)
                return;

            sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));

            www = null;

            // Another image may have cached this URL first; the new sprite is shown but not
            // cached.
            if (cache.ContainsKey(url))
                return;

            // Evicts the oldest entry in insertion order, destroying its sprite and texture unless
            // an image still shows it.
            if (cache.Count == CacheCap)
            {
                // With 12 entries, a 13th URL evicts the first one added.
                // Resources.FindObjectsOfTypeAll also scans inactive images.
                var removeUrl = queue.Dequeue();
                var removedSprite = cache[removeUrl];
                var removedTexture = removedSprite.texture;
                var inUse = false;
                foreach (var image in Resources.FindObjectsOfTypeAll<LoadableImage>())
                {
                    if (image.sprite == removedSprite)
                    {
                        inUse = true;
                        break;
                    }
                }
                if (!inUse)
                {
                    Destroy(removedSprite);
                    Destroy(removedTexture);
                }
                cache.Remove(removeUrl);
            }

            cache[url] = sprite;
            queue.Enqueue(url);
        }

        public bool IsLoading
        {
            get { return www != null; }
        }

        public bool IsReady
        {
            get { return sprite != null; }
        }

        protected override void OnDestroy()
        {
            Release();
            base.OnDestroy();
        }
    }
}
