/*
 * Builds the trait rows under a panel from a template and keeps them keyed by trait id, so single
 * rows can be refreshed. SetItems clears the panel and replaces the cache. SetItem updates one
 * cached row and ignores calls made before SetItems or with unknown ids. Destroying the view
 * raises OnViewDestroy.
 */
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceTraitsView : MonoBehaviour, IRomanceTraitsView
    {
        [SerializeField] private Transform panel;
        [SerializeField] private RomanceTraitItemView itemTemplate;

        public event Action OnViewDestroy;

        private Dictionary<string, RomanceTraitItemView> cachedViews;

        private void OnDestroy()
        {
            OnViewDestroy.Dispatch();
        }

        public void SetItems(IList<RomanceTraitItemData> items)
        {
            panel.RemoveChildren();
            var itemViews = new Dictionary<string, RomanceTraitItemView>();
            foreach (var item in items)
            {
                var view = GameObject.Instantiate(itemTemplate, panel);
                view.name = item.Id;
                view.SetData(item);
                // Dictionary.Add throws on a repeated id, after that row has already been created.
                itemViews.Add(item.Id, view);
            }
            cachedViews = itemViews;
        }

        public void SetItem(RomanceTraitItemData item)
        {
            if(cachedViews == null)
            {
                return;
            }

            if (!cachedViews.TryGetValue(item.Id, out RomanceTraitItemView view))
            {
                return;
            }

            view.SetData(item);
        }
    }
}
