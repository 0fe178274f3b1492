/*
 * A clue drop shown as a popup. StartFly plays the reveal sound and fills the info panel with the
 * localized name and description. The close button runs the click path, and StartHide then hides
 * the panel and plays the collect animation, which adds the reward.
 */
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;

using UnityEngine;
using UnityEngine.UI;


namespace FenbeVex.UserResourceEngine
{
    public class RewardDropDiscoveryItemView : AbstractRewardDropItemPopup
    {

		[SerializeField]
		private ClueInfoView infoComponent;

		public GameObject explostionPrefab;

		public override float HideTime {
			get {
				return 2;
			}
		}

		public override void StartFly() {
			base.StartFly();
			audioManager.PlaySound(audioManager.Config.revealingClue);
			ShowInfoComponent();
		}

        private void ShowInfoComponent() {
			infoComponent.closeButton.onClick.AddListener(() => {
				OnMouseDown();
			});
			infoComponent.title.text = localization.Get(config.resourceName);
			infoComponent.description.text = localization.Get(config.description);
		}

		protected override void StartHide() {
			infoComponent.gameObject.SetActive(false);
			FlyOut();
		}
    }
}
