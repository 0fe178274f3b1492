/*
 * One row of a date's task list, a checkmark toggle and a title, filled either from a task
 * wrapper's finished flag and config description or field by field.
 */
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class DateTaskItemView : MonoBehaviour
    {
        [SerializeField] private Toggle checkmark;
        [SerializeField] private StandardText title;

        public void SetData(RomanceTaskWrapper taskWrapper)
        {
            checkmark.isOn = taskWrapper.Data.finished;
            title.text = taskWrapper.Config.Description;
        }

        public void SetCheckmark(bool value)
        {
            checkmark.isOn = value;
        }

        public void SetTitle(string value)
        {
            title.text = value;
        }
    }
}
