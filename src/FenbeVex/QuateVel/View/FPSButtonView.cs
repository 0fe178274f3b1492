/*
 * Hides its own GameObject in Awake, so it starts inactive.
 */
namespace FenbeVex.QuateVel.View
{
    using FenbeVex.UI;
    using UnityEngine;

    public class FPSButtonView: UIView
    {
        void Awake()
        {
            gameObject.SetActive(false);
        }
    }
}
