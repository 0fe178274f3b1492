/*
 * Shows one selectable character entry. SetData pushes a sprite, a notification flag and resource
 * data into serialized child widgets, and OnClick lets a parent subscribe straight to the entry's
 * button.
 */
using FenbeVex.GameResourceSystem;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.GestureSystem
{
	public class GestureCharacterView : ViewCollectionItem<GestureCharacterViewData>
	{
		#region Properties

		[SerializeField]
		private Image 					characterImage;

		[SerializeField]
		private GameObject 				notificationObject;

		[SerializeField]
		private ResourceViewCollection 	resourceViewCollection;

		[SerializeField]
		private ExtendedButton 			itemButton;
		#endregion

		#region Public methods
		/// <summary>
		/// The custom add and remove accessors pass handlers directly to the button's onClick, so
		/// removing a handler needs the same delegate instance that was added.
		/// </summary>
		public event UnityEngine.Events.UnityAction OnClick
		{
			add
			{
				itemButton.onClick.AddListener (value);
			}
			
			remove
			{
				itemButton.onClick.RemoveListener (value);
			}
		}

		public override void SetData (GestureCharacterViewData data)
		{
            characterImage.sprite = data.sprite;
            notificationObject.SetActive(data.isNotificationActive);

			resourceViewCollection.SetData (data.resourceData);
		}
		#endregion
	}
}
