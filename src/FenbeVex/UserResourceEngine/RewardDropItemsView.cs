/*
 * Creates reward drop items when ShowDropItem resource events arrive. It keeps static maps from
 * resource id and from resource type to the objects that drops fly toward. Init creates one clue
 * popup and twenty generic items with no data, deactivates them, and then subscribes to resource
 * events and scene loads. InstantiateGameObject either loads a component under this transform or
 * shows it as a popup instance. When given a config and a non-zero amount, it sets the data,
 * registers the item with resUtils, positions and initializes it, and starts its flight. After
 * every scene load the ground collider is resized to match the camera.
 */
using System.Collections.Generic;

using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.LocationSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

using UnityEngine;

namespace FenbeVex.UserResourceEngine
{
	public class RewardDropItemsView : UIView
	{

		Canvas canvas;

		/// <summary>
		/// These maps are static, so registrations are shared by all instances and last until they
		/// are removed. Only the id map has an UnRegister.
		/// </summary>
		private static Dictionary<int, GameObject> mappingIdToGameObject = new Dictionary<int, GameObject>();
		private static Dictionary<GameResourceType, GameObject> mappingTypeToGameObject = new Dictionary<GameResourceType, GameObject>();

		[Inject]
		IResourceManager resManager;

		[Inject]
		PopUpManager popupManager;

		[Inject]
		IResourceUtils resUtils;

		[Inject]
		CameraView cameraView;

		[Inject]
		IScenesManager scenesManager;

		[Inject]
		IEventManager eventManager;

		[Inject]
		ILogger logger;

		public override void Init() {
			base.Init();
			canvas = GetComponent<Canvas>();
			AddPoolingDropItems();

			eventManager.AddListener<GameResourceEvent>(GameResourceEventHandler);
			scenesManager.OnSceneLoaded += HandleSceneLoaded;
		}
		
		GameObject InstantiateGameObject<T>(GameResourceConfig config, int amount, Transform parent = null, GameObject flyTo = null, bool showAsPopup = false)
			where T:class, Injectable, IMonoBehaviour {
			GameObject res;
			if (!showAsPopup) {
				T component = resManager.LoadAndInstantiate<T>(transform);
				component.Inject();
				res = component.gameObject;
			} else {
				var uiView = resManager.LoadAsInterface<T>() as UIView;
				uiView.InjectMono();
				var popup = uiView as IPopUpView;
				res = popupManager.ShowInstance(popup, parent).gameObject;
			}

			// With a null config or a zero amount, as in the prefill from AddPoolingDropItems, the
			// object is returned with no data and nothing is started.
			if (config != null && amount != 0) {
				// A flyTo passed by the caller takes priority. Otherwise the target is looked up
				// by id first and then by type.
				flyTo = flyTo ?? GetFlyToRef(config);

				var dropItem = res.GetComponent<IRewardDropItemView>();
				dropItem.SetData(config, amount, flyTo);
				resUtils.AddDropItem(dropItem);

				if (!showAsPopup) {
					// Only the depth is changed, and only for non-popup items; x and y stay as
					// loaded.
					res.transform.localPosition = new Vector3(res.transform.localPosition.x, res.transform.localPosition.y, -1700);
				}

				if (parent) {
					// Passing false keeps the local position and rotation. The scale is then reset
					// to one under the new parent.
					res.transform.SetParent(parent, false);
					res.transform.localScale = Vector3.one;
				}
				

				if (!dropItem.Inited) {
					dropItem.Init();
				}
				if (dropItem != null) {
					dropItem.StartFly();
				}
			}
			return res;
		}

		public void SetSeortingLayer(int value) {
			// Override sorting must be on for this canvas's own sortingOrder to take effect
			// instead of inheriting the parent canvas's order.
			canvas.overrideSorting = true;
			canvas.sortingOrder = value;
		}


		public static void Register(GameObject go, int id) {
			// Registering an id again replaces the previous object.
			mappingIdToGameObject[id] = go;
		}

		public static void Register(GameObject go, GameResourceType resourceType) {
			mappingTypeToGameObject[resourceType] = go;

		}

		public static void UnRegister(int id) {
			if (mappingIdToGameObject.ContainsKey(id)) {
				mappingIdToGameObject.Remove(id);
			}
		}

		void HandleSceneLoaded(SceneSwitchParams obj) {
			AdjustGroundCollider();
		}

		void AddPoolingDropItems() {
			int clueCount = 1;
			for (int i = 0; i < clueCount; i++) {
				GameObject go = InstantiateGameObject<RewardDropDiscoveryItemView>(null, 0);
				go.SetActive(false);
			}
			int itemsCount = 20;
			for (int i = 0; i < itemsCount; i++) {
				GameObject go = InstantiateGameObject<IRewardDropItemView>(null, 0);
				go.SetActive(false);
			}
		}

		private void GameResourceEventHandler(GameResourceEvent e) {
			// Only ShowDropItem events create drops; other event types are ignored.
			if (e.type == GameResourceEvent.GameResourceEventType.ShowDropItem) {
				// Clue resources become a popup. A heart drop is split into single units, so a
				// value of 3 makes three items of amount 1. Any other resource makes one item with
				// the whole amount.
				if (e.config.type == GameResourceType.Clue) {
					InstantiateGameObject<RewardDropDiscoveryItemView>(e.config, e.value, showAsPopup:true);
				} else if (e.config.id == (int)GameResourceEnum.Heart) {
					for (int i = 0; i < e.value; i++) {
						InstantiateGameObject<IRewardDropItemView>(e.config, 1, transform);
					}
				} else {
					InstantiateGameObject<IRewardDropItemView>(e.config, e.value, transform);
				}
			}
		}

		public void AdjustGroundCollider() {
			var cam = cameraView.GetComponent<Camera>();
			var backgrounds = GameObject.Find("Backgrounds");
			if (backgrounds != null) {
				var backgroundCollider = backgrounds.GetComponent<BoxCollider2D>();
				if (backgroundCollider) {
					var ground = GameObject.Find("Ground");
					// A "Ground" object is expected whenever "Backgrounds" exists and has a
					// collider.
					var groundCollider = ground.GetComponent<BoxCollider2D>();
					if (groundCollider) {
						//calculate the bottom of the camera
						float cameraBottom = cam.transform.position.y - cam.orthographicSize;
						//for avoid countersight always put a larger collider than the backgruond one
						groundCollider.size = new Vector2(backgroundCollider.size.x * 1.5f, 10);
						// The collider's vertical offset is put at the camera's lower edge. For
						// example, a camera at y = 2 with an orthographic size of 5 gives -3.
						groundCollider.offset = new Vector2(backgroundCollider.offset.x, cameraBottom);
					}
				}
			}
		}

		GameObject GetFlyToRef(GameResourceConfig config) {
			GameObject res = null;
			if (config != null) {
				// The id map is checked first, so a registration for a specific id wins over one
				// for its type.
				if (mappingIdToGameObject.TryGetValue(config.id, out res)) {
					return res;
				}
				if (mappingTypeToGameObject.TryGetValue(config.type, out res)) {
					return res;
				}
			}
			return null;
		}
	}
}
