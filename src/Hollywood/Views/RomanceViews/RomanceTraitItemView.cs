/*
 * Renders one trait row and drives its Animator from the changes between successive SetData calls.
 * The first call fires Locked or Availabel depending on the hidden flag. Later calls compare
 * against the stored last progress and hidden state: LockedCollect fires when a hidden trait's
 * progress changes, and Availabel fires when the trait becomes unhidden. The texts, icon, slider
 * and bottom panel are then set from the data.
 */
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceTraitItemView : MonoBehaviour
    {
        [SerializeField] private StandardText title;
        [SerializeField] private StandardText lockedTitle;
        [SerializeField] private Image icon;
        [SerializeField] private Slider progress;
        [SerializeField] private GameObject bottomPanel;
        [Header("Misc")]
        [SerializeField] private Sprite hiddenIcon;
        [SerializeField] private string hiddenText;
        
        private Animator traitAnimator;
        /// <summary>
        /// Trigger ids are hashed once; the strings must match the Animator controller's trigger
        /// names exactly.
        /// </summary>
        private static readonly int LockedKey = Animator.StringToHash("Locked");
        private static readonly int LockedCollectKey = Animator.StringToHash("LockedCollect");
        private static readonly int AvailabelKey = Animator.StringToHash("Availabel");

        private bool dataSet;
        private float lastProgress;
        private bool lastHiddenState;

        private void Awake()
        {
            // SetData uses this Animator, so Awake must have run before the first SetData.
            traitAnimator = GetComponent<Animator>();
        }

        public void SetData(RomanceTraitItemData data)
        {
            if (!dataSet)
            {
                traitAnimator.SetTrigger(data.Hidden ? LockedKey : AvailabelKey);
                dataSet = true;
            }
            else
            {
                // Example: a hidden trait going from progress 0.2 to 0.4 fires LockedCollect, and
                // one going from hidden to not hidden fires Availabel. Both cannot fire in the
                // same call, since one needs Hidden and the other needs it false.
                if(data.Hidden && lastProgress != data.Progress)
                {
                    traitAnimator.SetTrigger(LockedCollectKey);
                }
                if(lastHiddenState != data.Hidden && !data.Hidden)
                {
                    traitAnimator.SetTrigger(AvailabelKey);
                }
            }
            title.TextKey = data.Title;
            lockedTitle.TextKey = data.Title;
            icon.sprite = data.Hidden ? hiddenIcon : data.Icon;
            progress.value = data.Progress;
            // The bottom panel is visible only while the trait is hidden.
            bottomPanel.SetActive(data.Hidden);

            lastHiddenState = data.Hidden;
            lastProgress = data.Progress;
        }
    }
}
