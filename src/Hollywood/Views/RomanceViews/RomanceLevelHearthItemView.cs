/*
 * Heart item that shows progress by setting an Image fill amount, which Unity clamps to 0 through
 * 1.
 */
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceLevelHearthItemView : UIView
    {
        [SerializeField] Image progressImage;

        public void SetData(float progress)
        {
            progressImage.fillAmount = progress;
        }
    }
}
