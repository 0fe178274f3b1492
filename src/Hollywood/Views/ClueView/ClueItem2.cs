/*
 * Renders a single clue tile and lets the player reveal a found clue once. SetData sizes the image
 * when the clue has a material but no sprite, and it sets the label. It then picks the
 * unavailable, available or revealed state from the clueFound flag and the ClueRevealed
 * checkpoint. Clicking an available tile marks the clue seen through a command. UpdateMaterial
 * drives the shader's _Blocked and _Brightness properties, and Uninit sets them back to _Blocked 1
 * at full brightness.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.Game.Clues;
using FenbeVex.IoC;
using FenbeVex.CheckpointSystem;

using FenbeVex.Controller;
using FenbeVex.Localization;

namespace Hollywood.Views.ClueView
{
	public class ClueItem2 : UIView
	{
		[SerializeField]
		private Image clueImage;
		[SerializeField]
		private ExtendedButton clueButton;
		[SerializeField]
		private StandardText label;
		[SerializeField]
		private Animator animator;

		[Inject]
		private ICheckpointModel checkpointsModel;

		[Inject]
		private ICommandExecutor commandExecutor;

		private ClueConfig clue;

		/// <summary>
		/// Brightness written to the material whenever _Blocked is set to 0, which gives 0.3.
		/// </summary>
		float unavailableBrightness = 30 / 100.0f;

		private float clueItemWidth = 200;
		private float maxClueHeight = 150;

		public void SetData(ClueConfig clueConfig, bool clueFound)
		{
			clue = clueConfig;
			var sprite = clue.sprite;
			if (sprite != null)
			{
				clueImage.sprite = sprite;
			}
			else
			{
				clueImage.sprite = null;
				clueImage.material = clue.material;
				// Fits the native aspect ratio into a box 200 wide with height capped at 150. For
				// example, native 400x600 gives height 300, which is over the cap, so width
				// becomes 200*150/300 = 100 and height becomes 150.
				var height = clueItemWidth * clue.nativeSize.y / clue.nativeSize.x;
				var width = clueItemWidth;
				if (height > maxClueHeight)
				{
					width = width * maxClueHeight / height;
					height = maxClueHeight;
				}
				var rectTransform = clueImage.rectTransform;
				rectTransform.SetAnchor(AnchorPresets.MiddleCenter);
				rectTransform.sizeDelta = new Vector2(
					width,
					height);
			}
			// A clue that has not been found gets an empty label, and the description key is shown
			// only once the clue is found.
			label.text = (!clueFound ? string.Empty : clueConfig.description).Translate();
			// This stays true until the clue's ClueRevealed checkpoint reaches 1, so a found clue
			// remains clickable until it has been seen.
			var clueInteractible = !checkpointsModel.IsReached($"ClueRevealed_{clue.id}", 1);
			if (clueFound)
			{
				clueButton.interactable = clueInteractible;
				animator.SetTrigger(clueInteractible ? "ClueAvailable" : "ClueRevealed");
				if (clueInteractible)
				{
					clueButton.onClick.AddListener(() =>
					{
						clueButton.interactable = false;
						// Disabling the button and dropping all listeners makes the reveal a
						// one-shot action.
						clueButton.onClick.RemoveAllListeners();

						var command = new MarkCluesAsSeenCommand(checkpointsModel, new[] { this.clue });
						command.Inject();
						commandExecutor.Execute(command);
						animator.SetTrigger("OnClick");
						UpdateMaterial(1);
					});
				}
			}
			else
			{
				clueButton.interactable = false;
				animator.SetTrigger("ClueUnavailable");
			}
			// Clues not yet revealed get _Blocked 0 at reduced brightness, while found and
			// revealed clues get _Blocked 1. A clue that was revealed but not found keeps whatever
			// values its material already has.
			if (clueInteractible)
			{
				UpdateMaterial(0);
			}
			else if (clueFound)
			{
				UpdateMaterial(1);
			}
		}

		void UpdateMaterial(float value)
		{
			clueImage.material.SetFloat("_Blocked", value);
			if (value == 0)
			{
				clueImage.material.SetFloat("_Brightness", unavailableBrightness);
			}
			else
			{
				clueImage.material.SetFloat("_Brightness", 1);
			}
		}

		public override void Uninit()
		{
			base.Uninit();
			UpdateMaterial(1);
			clueButton.onClick.RemoveAllListeners();
		}
	}
}
