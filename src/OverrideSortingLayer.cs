using UnityEngine;
using FenbeVex.Utilities;

public class OverrideSortingLayer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Only a Canvas on this object is affected; without one nothing happens.
        var c = this.As<Canvas>();
        if (c != null)
        {
            c.overrideSorting = true;
        }
    }
}
