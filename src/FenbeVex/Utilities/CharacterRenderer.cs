/*
 * On Awake, puts every child renderer on one sorting layer and order. It also sets their materials
 * to the transparent render queue.
 */
using FenbeVex.IoC.MCVS;
using UnityEngine;

namespace FenbeVex.Utilities {
	[ExecuteInEditMode]
	public class CharacterRenderer : View {
		[SerializeField] private bool ignoreFadeAnimation = false;
		public string sortingLayer = "Characters";

		[SerializeField] private short sortingOrderId = 0;

		private void Awake () {
			SetRenderers();
		}

		private void SetRenderers () {
			Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in renderers) {

				// Changes sharedMaterials, so every renderer using those materials is affected. It
				// also runs in edit mode.
				foreach (Material m in r.sharedMaterials) {
					if (m != null)
						m.renderQueue = 3000;
				}
					
				r.sortingLayerName = sortingLayer;
				r.sortingOrder = sortingOrderId;
			}
		}
	}
}
