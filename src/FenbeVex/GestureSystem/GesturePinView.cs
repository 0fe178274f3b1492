/*
 * Drives one gesture pin. The gesture button opens or closes a character-selection panel and
 * reports the new state, and picking a character closes the panel and reports the chosen index.
 * SetData fills the resource list and either the character list or a single empty placeholder.
 * Start wires the child collection and the button, and OnDestroy unwires them before the base
 * teardown. The spawn transforms are exposed so other code can place the NPC and the player.
 */
using Hollywood.Views.GestureViews;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC.MCVS;
using System;
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine.UI;

namespace FenbeVex.GestureSystem
{
	public class GesturePinView : View, IGesturePinView
	{
		#region Properties
		[SerializeField]
		private ExtendedButton      gestureButton;

		[SerializeField]
		private GestureCharacterView gestureCharacterViewPrefab;

		[SerializeField]
		private GameObject 	gestureCharacterEmptyViewPrefab;

		[SerializeField]
		private GameObject 	selectionPanel;

		[SerializeField]
		private GestureCharacterViewCollection  characterViewCollection;

		[SerializeField]
		private RequiredResourceViewCollection 	resourceViewCollection;

		[SerializeField]
		private Transform 	characterSpawnTransform;

		[SerializeField]
		private Transform 	playerSpawnTransform;
		#endregion

		#region Public events
		public event Action<bool> gestureButtonClickEvent;

		public event Action<int> characterSelectedEvent;
		#endregion

		#region Public properties
		public bool IsVisible { set { gameObject.SetActive (value); } }

		public string Name { get { return gameObject.name; } }	

		public Transform NPCSpawnTranform { get { return characterSpawnTransform; } }

		public Transform PlayerSpawnTransform { get { return playerSpawnTransform; } }
		#endregion

		#region MonoBehaviour
		private void Start () 
		{
			characterViewCollection.itemClickEvent += CharacterSelectedEventHandler;
			// The panel starts closed, so the first click on the gesture button opens it.
			selectionPanel.gameObject.SetActive (false);
			gestureButton.onClick.AddListener (GestureButtonClickHandler);
		}

		protected override void OnDestroy ()
		{
			characterViewCollection.itemClickEvent -= CharacterSelectedEventHandler;
			gestureButton.onClick.RemoveAllListeners ();

			base.OnDestroy ();
		}
		#endregion

		#region Public methods

		public void SetData (IList <GestureCharacterViewData> characterViewData, IList <RequiredResourceViewData> resourceViewData)
		{
			resourceViewCollection.SetData (resourceViewData);

			// With no characters, the collection's existing children are removed and one
			// empty-state prefab is created under it, instead of passing an empty list to SetData.
			if (characterViewData.Count > 0)
			{
				characterViewCollection.SetData (characterViewData);
			}
			else 
			{
				characterViewCollection.transform.RemoveChildren ();
				Instantiate (gestureCharacterEmptyViewPrefab, characterViewCollection.transform);
			}
		}
		#endregion

		#region Private methods
		private void CharacterSelectedEventHandler (int index)
		{
			selectionPanel.SetActive (false);
			characterSelectedEvent.Dispatch (index);
		}

		private void GestureButtonClickHandler ()
		{
			// The toggle reads activeInHierarchy, so the panel counts as closed while a parent is
			// inactive. The event sends the state after the toggle.
			selectionPanel.SetActive (!selectionPanel.activeInHierarchy);
			gestureButtonClickEvent.Dispatch (selectionPanel.activeInHierarchy);
		}
		#endregion
	}
}
