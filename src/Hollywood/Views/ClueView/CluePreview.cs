/*
 * Small clue thumbnail pinned to a polaroid. When the clue has no sprite, the thumbnail sizes its
 * panel from the clue's native size. A preview flagged as new watches checkpoint changes until its
 * own ClueRevealed key changes, then redraws itself as not new.
 */
using UnityEngine;
using FenbeVex.UI;
using FenbeVex.Game.Clues;
using FenbeVex.Utilities;
using FenbeVex.IoC;
using UnityEngine.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.CheckpointSystem;

using FenbeVex.Localization;
using FenbeVex.Core.UI;

namespace Hollywood.Views.ClueView
{
	public class CluePreview : UIView, ICluePreview, Injectable

	{
		[SerializeField]
		private Image clueImage;

		[SerializeField]
		private RectTransform panel;


		public float scaleFactor;

		public float clueItemWidth;
		public float maxClueHeight;

		[Inject]
		private ICheckpointModel checkpoitnsModel;

		private GameResourceConfig clue;

		public GameResourceConfig Clue
		{
			get { return clue; }
		}

		void OnCheckpointChangedHandler(CheckpointVO vo)
		{
			if(vo.key == $"ClueRevealed_{clue.id}"){
				SetData(this.clue, false);
			}
		}

		public void SetData(GameResourceConfig clueConfig, bool newClue)
		{
			this.clue = clueConfig;
			var sprite = clue.sprite;
			if (sprite != null)
			{
				clueImage.sprite = sprite;
			}
			else
			{
				clueImage.sprite = null;
				clueImage.material = clue.material;

				// Uses the same fit as the clue tile, then scales it. For example, clueItemWidth
				// 200, maxClueHeight 150 and native 300x150 give 200x100, which is under the cap,
				// and both sides are then multiplied by scaleFactor.
				var height = clueItemWidth * clue.nativeSize.y / clue.nativeSize.x;
				var width = clueItemWidth;
				if (height > maxClueHeight)
				{
					width = width * maxClueHeight / height;
					height = maxClueHeight;
				}

				panel.sizeDelta = new Vector2(
					scaleFactor * width,
					scaleFactor * height);
			}

			if (newClue)
			{
				// Only new clues subscribe. The handler's SetData call passes false, so it does
				// not subscribe again.
				checkpoitnsModel.OnCheckpointChanged += OnCheckpointChangedHandler;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Calling Uninit on destroy drops the subscription even if Uninit was never called.
			// Removing a handler that is absent does nothing.
			Uninit();
		}

		public override void Uninit()
		{
			base.Uninit();
			checkpoitnsModel.OnCheckpointChanged -= OnCheckpointChangedHandler;
		}
	}
}
