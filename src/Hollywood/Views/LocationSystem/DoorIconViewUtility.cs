/*
 * Two interchangeable strategies for choosing a door icon's location, plus the view that uses
 * them. DoorIconView resolves an IDoorIconViewUtility in Awake. The plain utility leaves location
 * unchanged, and the temp-data one replaces it with the serialized tempLocation. If a location
 * remains, the view shows a DoorView under itself and hands over the location and the left/right
 * flags.
 */
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.Enums;
using UnityEngine;

namespace Hollywood.Views.LocationSystem
{
    public class DoorIconViewUtility : IDoorIconViewUtility
    {
        public void Init(ref LocationConfig location, LocationConfig tempLocation)
        {
        }
    }

    public class TempDataDoorIconViewUtility : IDoorIconViewUtility
    {
        public void Init(ref LocationConfig location, LocationConfig tempLocation)
        {
            // The swap happens only when both are set. A null location stays null, so no door view
            // is added.
            if (location != null && tempLocation != null)
            {
                location = tempLocation;
            }
        }
    }

    public class DoorIconView : FenbeVex.IoC.MCVS.View
    {
        [SerializeField]
        protected bool locationLeft;
        [SerializeField]
        protected bool locationRight;
        public LocationConfig location;
        [SerializeField]
        protected LocationConfig tempLocation;

        // Use this for initialization
        void Awake()
        {
            IDoorIconViewUtility utility;
            // When no utility can be resolved, no door view is created at all.
            if (this.TryToResolve(out utility))
            {
                utility.Init(ref location, tempLocation);
                if (location != null)
                {
                    AddDoorView<DoorView>();
                }
            }
        }

        protected void AddDoorView<T>() where T : DoorView
        {
            var widgetManager = this.Resolve<FenbeVex.Core.UI.IWidgetManager>();
            if (widgetManager != null)
            {
                // The generic parameter allows DoorView subclasses, but Awake always passes
                // DoorView.
                var doorView = widgetManager.Show<T>(transform);
                doorView.SetData(location, locationLeft, locationRight);
            }
        }
    }
}
