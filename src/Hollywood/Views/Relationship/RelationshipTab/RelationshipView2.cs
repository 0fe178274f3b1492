/*
 * SetItems copies the RelationshipViewModel's sorted characters into items. RenderCharacters
 * instantiates, injects and fills one RelationshipCharacterView per item, storing its
 * RectTransform at the same index in itemTransforms for the base class's positioning.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Hollywood.Models;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.Game.RelationshipSystem;
using Hollywood.Configs;
using FenbeVex.Utilities;

using FenbeVex.UI;

namespace Hollywood.Views.Relationship.RelationshipTab
{
	public class RelationshipView2 : BaseRelationshipView
	{
		[SerializeField]
		private RelationshipCharacterView characterViewTemplate;

		protected override void RenderCharacters()
		{
			var itemsCount = this.items.Count;

			this.itemTransforms = new RectTransform[itemsCount];
			for (int i = 0; i < itemsCount; i++)
			{
				var item = this.items[i];
				var charachterView = Instantiate(this.characterViewTemplate, this.characterViewPanel, false);
				this.container.Inject(charachterView);
				// The as cast yields null for any item that is not a
				// RelationshipCharacterViewData.
				charachterView.SetData(item as RelationshipCharacterViewData);
				this.itemTransforms[i] = charachterView.As<RectTransform>();
			}
		}

		protected override void SetItems()
		{
			var viewModel = this.Resolve<RelationshipViewModel>();
			items = new List<BaseRelationshipCharacterViewData>();

			foreach (var item in viewModel.Characters)
			{
				this.items.Add(item);
			}
		}

		/// <summary>
		/// Showing or hiding sets the global open flag first and then dispatches a tutorial update,
		/// so listeners see the new value.
		/// </summary>
		internal override void HideTab()
		{
			this.globalViewModel.RelationshipViewIsOpen = false;
			this.globalViewModel.DispatchOnUpdateTutorial();
		}

		internal override void ShowTab()
		{
			this.globalViewModel.RelationshipViewIsOpen = true;
			this.globalViewModel.DispatchOnUpdateTutorial();
		}
	}
}
