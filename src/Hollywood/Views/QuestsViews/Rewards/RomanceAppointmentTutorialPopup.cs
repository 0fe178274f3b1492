/*
 * Shows a tutorial popup whose picture depends on the user's romantic interest and on whether it
 * is the first or second of two steps. A change to IsSecondPopup, any assignment to MiddleImage
 * and each widget update all recompute the sprite. The value given to MiddleImage is ignored.
 */
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.RelationshipSystem;
using FenbeVex.UserSystem;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Rewards
{
	public class RomanceAppointmentTutorialPopup : StandardPopUp
	{
		[SerializeField]
		protected Sprite[] maleImage = new Sprite[2];

		[SerializeField]
		protected Sprite[] femaleImage = new Sprite[2];

		[Inject]
		private UserDataModel userModel;

		private bool isSecondPopup;

		[ExposedProperty]
		public bool IsSecondPopup
		{
			get
			{
				return isSecondPopup;
			}
			set
			{
				isSecondPopup = value;
				UpdateImage();
			}
		}

		public override Sprite MiddleImage
		{
			set
			{
				UpdateImage();
			}
		}

		public override void UpdateWidgets()
		{
			base.UpdateWidgets();
			UpdateImage();
		}

		private void UpdateImage()
		{
			// Every interest other than Man uses the female pictures.
			if (userModel.RomanticInterest == RomanticInterest.Man)
			{
				// Index 0 holds the first popup's picture and index 1 the second's, so each array
				// needs both entries.
				image.sprite = (IsSecondPopup ? maleImage[1] : maleImage[0]);
			}
			else
			{
				image.sprite = (IsSecondPopup ? femaleImage[1] : femaleImage[0]);
			}
		}
	}
}
