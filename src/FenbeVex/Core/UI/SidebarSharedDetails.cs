/*
 * Lazily builds one details view, from an assigned prefab or else from a resource path, and
 * returns it reset and initialised on every GetView. SetPath or SetPrefab must be called before
 * the first GetView, because the view is created once and cached. Lock and HideView share a
 * counter, so only the latest locker, or a caller passing zero, can hide the view.
 */
using System;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.ResourcesEngine;

namespace FenbeVex.Core.UI
{
    public class SidebarSharedDetails<DataType> : ISidebarSharedDetails<DataType>
    {

     

        [Inject]
        private IResourceManager resourceManager;

        /// <summary>
        /// Set on the first GetView and reused afterwards, so changing the path or prefab later has
        /// no effect.
        /// </summary>
        private ISidebarDetailsView<DataType> detailsViewCached;


        /// <summary>
        /// Last id handed out by Lock; starts at zero and grows by one per call.
        /// </summary>
        private int lockId;
        private string path;

        private QuestSidebarDetailsItem detailsPrefab;

        public SidebarSharedDetails()
        {

        }

        public void SetPath(string path)
        {
            this.path = path;
        }
        public void SetPrefab(QuestSidebarDetailsItem detailsPrefab)
        {
            this.detailsPrefab = detailsPrefab;
        }


        /// <inheritdoc />
        public ISidebarDetailsView<DataType> GetView()
        {
            if (this.detailsViewCached == null)
            {
                // An assigned prefab takes priority, and the path is loaded through the resource
                // manager only when no prefab is set.
                if (detailsPrefab != null)
                {
                    var uiElement = UnityEngine.Object.Instantiate(detailsPrefab);
                    var instance = uiElement.GetComponent<ISidebarDetailsView<DataType>>();
                    this.detailsViewCached = instance;
                }
                else
                {
                    var prefab = resourceManager.Load<FenbeVex.UI.UIView>(this.path);
                    var uiElement = UnityEngine.Object.Instantiate(prefab);
                    var instance = uiElement.GetComponent<ISidebarDetailsView<DataType>>();
                    this.detailsViewCached = instance;
                }
                
            }
        
            this.detailsViewCached.Reset();
      
            this.detailsViewCached.Init();
            

            return this.detailsViewCached;
        }

        /// <inheritdoc />
        public void HideView(int lockId = 0)
        {
            if (this.detailsViewCached == null)
            {
                return;
            }


            // Zero hides unconditionally, and a nonzero id hides only if it matches the latest
            // Lock; after Lock returns 1 and then 2, HideView(1) is ignored and HideView(2) hides.
            if (this.lockId != lockId && lockId != 0)
            {
                return;
            }

            this.detailsViewCached.Reset();
            this.detailsViewCached.Active = false;
        }

        /// <inheritdoc />
        public int Lock()
        {
            this.lockId++;

            return this.lockId;
        }
        
    }
}
