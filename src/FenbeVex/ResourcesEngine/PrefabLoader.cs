/*
 * Creates an instance of the prefab at prefabPath and parents it under this view. Init runs the
 * base View setup and resolves IResourceManager. EditorInit skips base.Init and resolves the
 * concrete ResourceManager.
 */
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.ResourcesEngine
{
    public class PrefabLoader : View
    {
        public string prefabPath;
        public PrefabLoader() { }

        public override void Init()
        {
            base.Init();
            GameObject resourcePrefab = this.Resolve<IResourceManager>().Load<GameObject>(prefabPath);

            GameObject gObject = (GameObject)Instantiate(resourcePrefab);
            gObject.transform.SetParent(this.transform);
        }

        public void EditorInit()
        {
            GameObject resourcePrefab = this.Resolve<ResourceManager>().Load<GameObject>(prefabPath);
            
            GameObject gObject = (GameObject)Instantiate(resourcePrefab);
            gObject.transform.SetParent(this.transform);
        }
    }
}
