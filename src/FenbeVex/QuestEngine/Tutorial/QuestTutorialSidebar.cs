/*
 * Shows and hides tutorial entries in the sidebar, one per character id. ShowItem records the text
 * keys and the optional item prefab and configures the shared details container. It then either
 * builds a new controller and adds it to the SidebarManager, or refreshes the controller already
 * stored. Building a controller means creating a view from the prefab, then an injected model,
 * then an injected controller. HideItem removes the controller from both the manager and the
 * dictionary. The title, description and itemPrefab fields are read only while a new entry is
 * built, so they reflect the latest ShowItem call.
 */
namespace FenbeVex.QuestEngine.Tutorial
{
    using FenbeVex.Configs;
    using FenbeVex.Core.UI;
    using FenbeVex.IoC;
    using FenbeVex.ResourcesEngine;
    using Hollywood.Views.QuestsViews.Sidebar.Quests;
    using Hollywood.Views.Sidebar;
    using System;
    using System.Collections.Generic;

    public class QuestTutorialSidebar : IQuestTutorialSidebar
    {
        [Inject]
        private SidebarManager sidebarManager;
        [Inject]
        private IResourceManager resourceManager;
        [Inject]
        private IContainer container;
        [Inject]
        private ISidebarSharedDetails<SidebarDetailsData> sharedDetailsContainer;
        private const string ITEM_PREFAB_PATH = "Hollywood/Views/QuestsViews/Sidebar/Quests/QuestSidebarViewItem";
        private const string DETAILS_PREFAB_PATH = "Hollywood/Views/QuestsViews/Sidebar/Quests/QuestSidebarDetailsItem";
        /// <summary>
        /// Overwritten by every ShowItem call, and set to null when the caller passes no prefab.
        /// </summary>
        private QuestSidebarViewItem itemPrefab;
        private string title;
        private string description;
        /// <summary>
        /// Keyed by character id. HideItem removes the entry, so a later ShowItem for that id
        /// creates a new controller and adds it to the sidebar.
        /// </summary>
        private readonly Dictionary<string, SidebarItemController<SidebarItemData, SidebarDetailsData>> romanceItems = new Dictionary<string, SidebarItemController<SidebarItemData, SidebarDetailsData>>();

        // Methods
        public QuestTutorialSidebar()
        {
        }

        /// <summary>
        /// Only reached from ShowItem after a failed lookup, so the Add below never meets an
        /// existing key. The view's GameObject takes the character's name.
        /// </summary>
        private SidebarItemController<SidebarItemData, SidebarDetailsData> CreateItem(CharacterConfig character)
        {
            ISidebarItemView<SidebarItemData> view = this.CreateItemView();
            view.MyRectTransform.gameObject.name = character.name;
            QuestTutorialItemModel model = this.CreateItemModel(character);
            SidebarItemController<SidebarItemData, SidebarDetailsData> controller = this.CreateItemController(model, view, this.sharedDetailsContainer);
            this.romanceItems.Add(character.id, controller);
            return controller;
        }

        /// <summary>
        /// The controller is injected before Init, so its injected fields are already set when Init
        /// receives the model, view and shared details container.
        /// </summary>
        private SidebarItemController<SidebarItemData, SidebarDetailsData> CreateItemController(QuestTutorialItemModel model, ISidebarItemView<SidebarItemData> view, ISidebarSharedDetails<SidebarDetailsData> sharedDetailsContainer)
        {
            SidebarItemController<SidebarItemData, SidebarDetailsData> controller = new SidebarItemController<SidebarItemData, SidebarDetailsData>();
            this.container.Inject(controller, null);
            controller.Init(model, view, sharedDetailsContainer);
            return controller;
        }

        private ISidebarItemView<SidebarItemData> CreateItemView()
        {
            // A supplied prefab is used first; otherwise the prefab is loaded on each call from
            // the same path as ITEM_PREFAB_PATH.
            if (this.itemPrefab != null)
            {
                return UnityEngine.Object.Instantiate<QuestSidebarViewItem>(this.itemPrefab);
            }
            QuestSidebarViewItem source = this.resourceManager.Load<QuestSidebarViewItem>("Hollywood/Views/QuestsViews/Sidebar/Quests/QuestSidebarViewItem");
            return UnityEngine.Object.Instantiate<QuestSidebarViewItem>(source);
        }

        private QuestTutorialItemModel CreateItemModel(CharacterConfig character)
        {
            // Injection comes before Init so that the model's resource manager and localization
            // are set before ItemData or DetailsData is read.
            QuestTutorialItemModel model = new QuestTutorialItemModel();
            this.container.Inject(model, null);
            model.Init(character, this.title, this.description);
            return model;
        }

        /// <summary>
        /// Removes the item from the sidebar and from romanceItems.
        /// </summary>
        public void HideItem(CharacterConfig character)
        {
            SidebarItemController<SidebarItemData, SidebarDetailsData> controller;
            // A character id with no entry is ignored.
            if (this.romanceItems.TryGetValue(character.id, out controller))
            {
                this.sidebarManager.RemoveItem(controller);
                this.romanceItems.Remove(character.id);
            }
        }

        public void ShowItem(CharacterConfig character, string title, string description, QuestSidebarViewItem itemPrefab = null, QuestSidebarDetailsItem detailsPrefab = null)
        {
            this.title = title;
            this.description = description;
            this.itemPrefab = itemPrefab;
            // On every call, including calls that only refresh, the shared details container is
            // reset to the fixed details path and given detailsPrefab, which may be null.
            this.sharedDetailsContainer.SetPath("Hollywood/Views/QuestsViews/Sidebar/Quests/QuestSidebarDetailsItem");
            this.sharedDetailsContainer.SetPrefab(detailsPrefab);
            SidebarItemController<SidebarItemData, SidebarDetailsData> controller = null;
            if (!this.romanceItems.TryGetValue(character.id, out controller))
            {
                controller = this.CreateItem(character);
                this.sidebarManager.AddItem(controller);
            }
            else
            {
                // The existing model keeps the title and description it was created with; the
                // values stored above apply only to items created later.
                controller.Refresh();
            }
        }
    }
}
