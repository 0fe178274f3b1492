/*
 * Instantiates photo booth prefabs, loaded by name from the PhotoBooths resource folder, and
 * passes their PhotoBooth component to a callback. The booths are parented under the scene object
 * named PhotoBoothRoot, which is looked up lazily and then cached.
 */
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.ResourcesEngine;
using System;

namespace FenbeVex.Graphic.PhotoBoothItems
{
    public class PhotoBoothFactory : Injectable, IPhotoBoothFactory
    {
        private const string BaseFolder = "PhotoBooths";

        [Inject]
        private IResourceManager resourceManager;

        private Transform parentTransform;

        private Transform ParentTransform
        {
            get
            {
                // Unity's null check also catches a destroyed transform, so the lookup reruns in
                // that case. If no root object exists, null is returned and the booth is
                // instantiated without a parent.
                if (parentTransform == null)
                {
                    var rootGO = GameObject.Find("PhotoBoothRoot");
                    if (rootGO != null)
                    {
                        parentTransform = rootGO.transform;
                    }
                }
                return parentTransform;
            }
        }

        public void CreatePhotoBooth(string boothName, Action<PhotoBooth> onDone)
        {
            var boothPrefab = resourceManager.Load<GameObject>($"{BaseFolder}/{boothName}");
            var boothGO = UnityEngine.Object.Instantiate(boothPrefab, ParentTransform, false);
            var booth = boothGO.As<PhotoBooth>();
            // The callback runs synchronously, before CreatePhotoBooth returns.
            onDone.Invoke(booth);
        }
    }
}
