/*
 * Two IDoorViewUtility strategies for DoorView. The real one asks NavigationUtility which
 * locations were just unlocked for the door's location, and turns the door notification on when
 * there are any. It routes the quest marker to the quest view and always hides the plain icon. The
 * dummy always turns the notification off, hides the quest view and drives the plain icon instead.
 */
using FenbeVex;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.Core.UI;
using FenbeVex.Utilities;
using UnityEngine;
using FenbeVex.IoC;
using Hollywood.Views.NavigationSystem;

namespace Hollywood.Views.LocationSystem
{
    public class DoorViewUtility : IDoorViewUtility, IUtility
    {
        [Inject]
        NavigationUtility navigationUtility;

        [Inject]
        LocationModel locationModel;

        public void Init(IDoorView doorView)
        {
            var locations = navigationUtility.GetLocationsJustUnlocked(this.locationModel, doorView.Location);
            // Example: two just-unlocked locations turn the notification on; an empty array turns
            // it off.
            doorView.SetNotificationActive(locations.Length > 0);
        }

        public void ActivateQuestIcon(GameObject go, NavigationDoorQuestView navigationDoorQuestView, bool value)
        {
            if (go != null) go.SetActive(false);
            if (navigationDoorQuestView != null) navigationDoorQuestView.gameObject.SetActive(value);
        }
    }

    public class DummyDoorViewUtility : IDoorViewUtility, IUtility
    {
        public void Init(IDoorView doorView)
        {
            doorView.SetNotificationActive(false);
        }

        public void ActivateQuestIcon(GameObject go, NavigationDoorQuestView navigationDoorQuestView, bool value)
        {
            // The roles are swapped here: the plain icon takes value and the quest view is always
            // hidden.
            if (go != null) go.SetActive(value);
            if (navigationDoorQuestView != null) navigationDoorQuestView.gameObject.SetActive(false);
        }
    }
}
