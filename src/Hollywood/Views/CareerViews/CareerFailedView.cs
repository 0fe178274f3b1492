/*
 * Failure popup that shows the job description as plain text, not as a localisation key.
 */
using FenbeVex.UI;

namespace Hollywood.Views.CareerViews
{
    public class CareerFailedView : PopupView
    {
        [UnityEngine.SerializeField] private FenbeVex.UI.StandardText jobDescription;

        public virtual void SetData(string text)
        {
            jobDescription.text = text;
        }
    }
}
