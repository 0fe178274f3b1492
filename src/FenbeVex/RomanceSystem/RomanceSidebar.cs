/*
 * Keeps one sidebar entry per romance character id. On the first ShowItem for a character, it
 * loads the view prefab, builds an injected item model and controller, registers them, and adds
 * the item to the sidebar manager. Later ShowItem calls only refresh that item. HideItem removes
 * it from both the dictionary and the manager.
 */
using System.Collections.Generic;
using Hollywood.Views;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using Hollywood.Views.RomanceViews;
using FenbeVex.Core;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using Hollywood.Views.Sidebar;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceSidebar : IRomanceSidebar
    {
        private const string ItemTemplatePath = "Hollywood/Views/RomanceViews/Sidebar/RomanceSidebarItemView";

        [Inject]
        SidebarManager sidebarManager;
        [Inject]
        IResourceManager resourceManager;
        [Inject]
        IContainer container;
        [Inject]
        ISidebarSharedDetails<RomanceSidebarDetailsData> sharedDetailsContainer;

        /// <summary>
        /// An id present here means its item was added to sidebarManager and has not yet been
        /// removed by HideItem.
        /// </summary>
        readonly Dictionary<string, SidebarItemController<RomanceSidebarItemData, RomanceSidebarDetailsData>> romanceItems
            = new Dictionary<string, SidebarItemController<RomanceSidebarItemData, RomanceSidebarDetailsData>>();

        public void ShowItem(CharacterConfig character)
        {
            SidebarItemController<RomanceSidebarItemData, RomanceSidebarDetailsData> item;
            // A repeat show refreshes the existing item instead of adding a second one to the
            // manager.
            if (!romanceItems.TryGetValue(character.id, out item))
            {
                item = CreateItem(character);
                sidebarManager.AddItem(item);
            }
            else
            {
                item.Refresh();
            }
        }

        public void HideItem(CharacterConfig character)
        {
            SidebarItemController<RomanceSidebarItemData, RomanceSidebarDetailsData> item;
            // Hiding a character that was never shown, or is already hidden, does nothing.
            if (!romanceItems.TryGetValue(character.id, out item))
            {
                return;
            }

            // Removing the id means a later ShowItem builds a fresh view, model and controller.
            romanceItems.Remove(character.id);
            sidebarManager.RemoveItem(item);
        }

        /// <remarks>
        /// This method is located here not on <see cref="RomanceSystemController"/>
        /// because this logic should be accessible from <see cref="GameStateSidebarAction"/> method
        /// </remarks>
        private SidebarItemController<RomanceSidebarItemData, RomanceSidebarDetailsData> CreateItem(CharacterConfig character)
        {
            var view = CreateItemView();
            // The instantiated object takes the character's name.
            view.MyRectTransform.gameObject.name = character.name;

            var model = CreateItemModel(character);
            var item = CreateItemController(model, view, sharedDetailsContainer);
            // CreateItem registers the item itself. Dictionary.Add throws if the id is already
            // present, so callers reach this only after TryGetValue fails.
            romanceItems.Add(character.id, item);
            return item;
        }

        private ISidebarItemView<RomanceSidebarItemData> CreateItemView()
        {
            var template = resourceManager.Load<RomanceSidebarItemView>(ItemTemplatePath);
            // Instantiate clones the loaded prefab, so each character gets its own view instance.
            return Object.Instantiate(template);
        }

        private RomanceSidebarItemModel CreateItemModel(CharacterConfig character)
        {
            var model = new RomanceSidebarItemModel();
            // Injection runs before Init, so Init can use the injected fields.
            container.Inject(model);
            model.Init(character);
            return model;
        }

        private SidebarItemController<RomanceSidebarItemData, RomanceSidebarDetailsData> CreateItemController(RomanceSidebarItemModel model, ISidebarItemView<RomanceSidebarItemData> view,
            ISidebarSharedDetails<RomanceSidebarDetailsData> sharedDetailsContainer)
        {
            var controller = new SidebarItemController<RomanceSidebarItemData, RomanceSidebarDetailsData>();
            container.Inject(controller);
            controller.Init(model, view, sharedDetailsContainer);
            return controller;
        }
    }
}
