#pragma warning disable 0649
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Utilities;
using FenbeVex.UI;
using FenbeVex.IoC;
using FenbeVex.Controller;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.Game.RewardsSystem.Configs;

namespace FenbeVex.Core.UI
{
    public class StandardPopUp : PopupView
    {

        [Inject] ICommandExecutor commandExecutor;
        [SerializeField] protected StandardText text1;
        [SerializeField] protected StandardText text2;
        [SerializeField] protected Button button2;
        [SerializeField] protected Button premiumButton;
        [SerializeField] protected StandardText premiumButtonLabelText;
        [SerializeField] protected StandardText premiumButtonAmountText;
        [SerializeField] protected Button closeButton;
        [SerializeField] protected Image image;

        [SerializeField]
        private CheckpointRewardConfig onCloseReward;

        private GameObject otherPrefabGameObject;
        
        public override void Init()
        {
            base.Init();
            // Set after base.Init so this value wins over anything the base class assigns.
            backButtonType = PopupBackButtonType.NoEffect;
        }

        [ExposedProperty("")]
        public string HeaderText
        {
            set {
                headerText.TextKey = value;
            }
        }

        [ExposedProperty("")]
        public string Text1
        {
            set {
                // An empty key hides the line, and no later nonempty value reactivates it.
                if (!string.IsNullOrEmpty(value))
                    text1.TextKey = value;
                else
                    text1.gameObject.SetActive(false);
            }
        }

        [ExposedProperty("")]
        public string Text2
        {
            set {
                if (!string.IsNullOrEmpty(value))
                    text2.TextKey = value;
                else
                    text2.gameObject.SetActive(false);
            }
        }

        [ExposedProperty(null)]
        public virtual Sprite MiddleImage
        {
            set {
                if (value != null)
                    image.sprite = value;
                else
                    image.gameObject.SetActive(false);
            }
        }
        [ExposedProperty(false)]
        public bool CancelButtonVisible
        {
            set {
                // The null check allows layouts that leave this button unassigned.
                if (button2 != null)
                    button2.gameObject.SetActive (value);
            }
        }
        [ExposedProperty(false)]
        public bool CloseButtonVisible
        {
            set {
                if (closeButton != null)
                    closeButton.gameObject.SetActive (value);
            }
        }
        [ExposedProperty(false)]
        public bool PremiumButtonVisible
        {
            set {
                if (premiumButton != null)
                    premiumButton.gameObject.SetActive (value);
            }
        }
        [ExposedProperty("")]
        public string PremiumButtonAmountText
        {
            set {
                premiumButtonAmountText.TextKey = value;
            }
        }
        [ExposedProperty("")]
        public string PremiumButtonLabelText
        {
            set {
                premiumButtonLabelText.TextKey = value;
            }
        }

        public override void UpdateWidgets() {
            base.UpdateWidgets();
            
        }

        public override void EditorUpdateWidgets()
        {
            // Refreshes this class's widgets first, then runs the base editor refresh.
            UpdateWidgets();
            base.EditorUpdateWidgets();
        }

        public override void OkButtonClicked()
        {
            base.OkButtonClicked();
        }

        
        [ExposedProperty("")]
        public CheckpointRewardConfig OnCloseReward
        {
            set {onCloseReward = value;}
        }

        public void ShowOtherPrefab(GameObject prefab)
        {
            // The new instance starts as the parent's last child, and index childCount-2 moves it
            // one slot earlier; with 5 children it goes from index 4 to 3, and the old index-3
            // child becomes last.
            otherPrefabGameObject = Instantiate(prefab, this.transform.parent);
            otherPrefabGameObject.transform.SetSiblingIndex(this.transform.parent.childCount-2);
        }

        public override void Hide()
        {
            // Destroyed in Hide itself, before base.Hide runs, not in HideComplete.
            if (otherPrefabGameObject)
                Destroy(otherPrefabGameObject);
            base.Hide();
        }

        protected override void HideComplete()
        {
            base.HideComplete();
            
            // The reward is applied only after the base hide completes and only when a config was
            // set in the inspector or through OnCloseReward; no completion callback is passed.
            if(onCloseReward != null)
            {
                ApplyCheckpointRewardCommand c = new ApplyCheckpointRewardCommand(onCloseReward); 
            
                commandExecutor.Execute(c, null);
            }
        }
    }
}
