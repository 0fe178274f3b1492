/*
 * Dresses a character and attaches props on request, and undoes it all when the animation moves
 * on. AddClothes and the remove methods keep a set of worn items in step with CharacterView.
 * SelectBone picks a bone on the character's skinned mesh, and AttachToBone then parents prefab
 * instances to it, keyed by prefab name. ApplyBlendshape sets a named blend-shape weight. Update
 * watches the Animator's base layer and, on each new target state, removes every worn item and
 * destroys every attached object.
 */
namespace FenbeVex.Game.Characters
{
	using System;
	using System.Collections.Generic;
	using FenbeVex.Game.Clothes;
	using FenbeVex.Utilities;
	using UnityEngine;

	public class CharacterAnimationEvents : MonoBehaviour
	{
		/// <summary>
		/// Holds only the items added through this component; the state-change cleanup removes
		/// exactly these.
		/// </summary>
		private HashSet<ClothesConfig> wornClothes = new HashSet<ClothesConfig>();
		private Dictionary<string, GameObject> attachedObjects = new Dictionary<string, GameObject>();

		public CharacterView CharacterView;

		private Animator animator;
		private Transform currentBone;
		private int stateHash;

		private void Awake()
		{
			animator = GetComponent<Animator>();
		}

		/// <summary>
		/// A repeated add is ignored, so CharacterView is asked to add an item only once while it
		/// stays worn.
		/// </summary>
		public void AddClothes(ClothesConfig clothesConfig)
		{
			if (wornClothes.Contains(clothesConfig))
			{
				return;
			}
			wornClothes.Add(clothesConfig);
			CharacterView.AddClothes(clothesConfig);
		}

		public void RemoveClothes(ClothesConfig clothesConfig)
		{
			wornClothes.Remove(clothesConfig);
			CharacterView.RemoveClothes(clothesConfig);
		}

		public void RemoveClothesWithFade(ClothesConfig clothesConfig)
		{
			wornClothes.Remove(clothesConfig);
			CharacterView.RemoveClothes(clothesConfig, false, true);
		}

		/// <summary>
		/// The result is kept for later AttachToBone calls; a failed lookup leaves currentBone null
		/// and discards any earlier selection.
		/// </summary>
		public void SelectBone(string boneName)
		{
			CharacterRenderer characterRenderer = CharacterView.GetComponentInChildren<CharacterRenderer>();
			var skinned = characterRenderer.GetComponentInChildren<SkinnedMeshRenderer>();
			currentBone = skinned.bones.Find(x => x.name == boneName);
			if (currentBone == null)
			{
				Debug.LogWarningFormat("[CharacterAnimationEvents] Can't find a bone with name {0}", boneName);
				return;
			}
		}

		public void AttachToBone(GameObject something)
		{
			if (currentBone == null)
			{
				Debug.LogWarning("[CharacterAnimationEvents] You should select a bone first");
				return;
			}

			// Passing false places the instance by its local position and rotation relative to the
			// bone, not by its world placement.
			var obj = Instantiate(something, currentBone, false);
			if (obj == null)
			{
				Debug.LogWarningFormat("[CharacterAnimationEvents] Can't instantiate {0}", something.name);
			}

			// Named after the prefab so RemoveObjectByName can find it; attaching the same prefab
			// again before removal replaces the earlier instance.
			obj.name = something.name;
			GameObject previous;
			if (attachedObjects.TryGetValue(obj.name, out previous) && previous != null)
			{
				Destroy(previous);
			}
			attachedObjects[obj.name] = obj;
		}

		/// <summary>
		/// Keys are prefab names, as set in AttachToBone.
		/// </summary>
		public void RemoveObjectByName(string objectName)
		{
			GameObject obj;
			if (!attachedObjects.TryGetValue(objectName, out obj))
			{
				Debug.LogWarningFormat("[CharacterAnimationEvents] Can't find {0}", objectName);
				return;
			}

			attachedObjects.Remove(objectName);
			Destroy(obj);
		}

		public void ApplyBlendshape(string query)
		{
			const char delimiter = ':';
			// Expects name:weight; e.g. "Smile:50" sets weight 50 on a shape called Smile. Parts
			// after the second are ignored, and a weight that is not a number makes float.Parse
			// throw.
			var split = query.Split(delimiter);
			if (split.Length < 2)
			{
				Debug.LogWarning("[CharacterAnimationEvents] ApplyBlendshape: Bad argument!");
				return;
			}
			string name = split[0];
			float blendshapeValue = float.Parse(split[1]);

			// Every skinned mesh under the view is searched, so the weight is set on each mesh
			// that has a shape with that name, using the first match per mesh.
			var skinnedMeshRenderers = CharacterView.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
			{
				Mesh mesh = skinnedMeshRenderer.sharedMesh;
				// Query for blendshape index by its' name
				int blendShapeIndex = mesh.blendShapeCount;
				for (int i = 0; i < blendShapeIndex; i++)
				{
					var blendShapeName = mesh.GetBlendShapeName(i);
					if (blendShapeName == name)
					{
						skinnedMeshRenderer.SetBlendShapeWeight(i, blendshapeValue);
						break;
					}
				}
			}
		}

		private void Update()
		{
			// This local shadows the field; this.stateHash holds the last target state handled.
			int stateHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			if (this.stateHash == stateHash && !animator.IsInTransition(0))
			{
				return;
			}

			// Comparing against the next state makes cleanup fire once, when a transition starts.
			// With A stored, current A in transition and next B, B is stored. Later frames see
			// next B, or, once the transition ends, current B out of transition, and both match
			// the stored hash.
			int newStateHash = animator.GetNextAnimatorStateInfo(0).fullPathHash;
			if (this.stateHash != newStateHash)
			{
				this.stateHash = newStateHash;
				OnStateChangedHandler();
			}
		}

		private void OnStateChangedHandler()
		{
			foreach (var wornCloth in wornClothes)
			{
				CharacterView.RemoveClothes(wornCloth, true);
			}

			// Objects are destroyed immediately, and both collections are cleared only after the
			// loops, since changing them inside a foreach would throw.
			foreach (var attachedObject in attachedObjects)
			{
				var go = attachedObject.Value;
				if (go != null)
				{
					DestroyImmediate(go);
				}
			}

			wornClothes.Clear();
			attachedObjects.Clear();
		}
	}
}
