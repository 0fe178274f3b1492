/*
 * Spawns a dialog button at the character's "DialogPos" child and moves it under spawnParent. It
 * initializes the button's UIView, shifts it by the offset in local space and stores the new
 * button in the blackboard.
 */
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class InstantiateDialogButtonAction : GameAction
	{
		public BBParameter<GameObject> buttonPrefab;
		public BBParameter<Vector3> offset;
		[BlackboardOnly]
		public BBParameter<GameObject> spawnParent;
		[BlackboardOnly]
		public BBParameter<GameObject> characterObject;
		[BlackboardOnly]
		public BBParameter<GameObject> saveDialogButtonAs;

		[Inject]
		IResourceManager resManager;

		protected override string info { get { return "Instantiate dialog button at " + spawnParent + " as " + saveDialogButtonAs; } }

		protected override void OnExecute()
		{
			// Transform.Find looks only at direct children and returns null if none is named
			// DialogPos. In that case Instantiate places the button at the scene root.
			Transform pos = characterObject.value.transform.Find ("DialogPos");
			GameObject newButton = GameObject.Instantiate (buttonPrefab.value, pos);
			// Passing true keeps the world position, so the button stays at DialogPos under
			// spawnParent.
			newButton.transform.SetParent (spawnParent.value.transform, true);
			newButton.name = buttonPrefab.name;
			// The position is captured before Init, and the offset is added to this captured
			// value. For example, (1, 2, 0) with an offset of (0, 5, 0) becomes (1, 7, 0),
			// whatever Init did to the position.
			Vector3 oPosition = newButton.transform.localPosition;
			UIView btn = newButton.GetComponent<UIView>();
			btn.Init ();
			newButton.transform.localPosition = new Vector3 (oPosition.x + offset.value.x, oPosition.y + offset.value.y, oPosition.z + offset.value.z);
			saveDialogButtonAs.value = newButton.gameObject;
			EndAction (true); 
		}
	}
}
