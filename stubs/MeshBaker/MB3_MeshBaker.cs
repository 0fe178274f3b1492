// Stand-in for Mesh Baker's MB3_MeshBaker: the combined mesh is not drawn; it keeps which source objects are shown.
using System.Collections.Generic;
using UnityEngine;

public class MB3_MeshBaker : MonoBehaviour
{
    // Source objects left out of the combined mesh.
    public readonly HashSet<GameObject> Hidden = new HashSet<GameObject>();
    readonly List<KeyValuePair<GameObject, bool>> pending = new List<KeyValuePair<GameObject, bool>>();

    // Marks objects to show and to hide; ApplyShowHide makes it so.
    public bool ShowHide(GameObject[] showObjs, GameObject[] hideObjs)
    {
        foreach (var go in showObjs ?? new GameObject[0]) pending.Add(new KeyValuePair<GameObject, bool>(go, true));
        foreach (var go in hideObjs ?? new GameObject[0]) pending.Add(new KeyValuePair<GameObject, bool>(go, false));
        return true;
    }

    public void ApplyShowHide()
    {
        foreach (var p in pending)
        {
            if (p.Value) Hidden.Remove(p.Key); else Hidden.Add(p.Key);
        }
        pending.Clear();
    }
}
