/*
 * Shows progress both as text and as a float slider value.
 */
using UnityEngine;

namespace FenbeVex.Core.UI
{
    public interface IProgressView
    {
        void SetProgressText(string value);

        void SetSliderValue(float value);
    }
}
