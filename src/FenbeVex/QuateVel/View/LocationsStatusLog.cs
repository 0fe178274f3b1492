/*
 * Writes one text line per configured location, showing its name and the state LocationModel holds
 * for it. UpdateStatus copies the location list from Config so that sorting leaves the config's
 * own list in its order. It then orders the copy by state and adds a StandardText child to the
 * layout for each entry through CreateText.
 */
namespace FenbeVex.QuateVel.View
{
    using Hollywood.Configs;
    using FenbeVex.LocationSystem;
    using FenbeVex.IoC.MCVS;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;
    using IoC;
    using System.Collections.Generic;

    public class LocationsStatusLog : View
    {
        [SerializeField] VerticalLayoutGroup layout;
        [SerializeField] Scrollbar scrollBar;

        public void UpdateStatus()
        {
            var config = this.Resolve<Config>();
            var locations = new List<LocationConfig>(config.Locations.locations);
            var locationsModel = this.Resolve<LocationModel>();

            locations.Sort((LocationConfig a, LocationConfig b) =>
            {
                // Subtracting the two states sorts in ascending state order; a negative result
                // puts a first.
                return locationsModel.GetLocationState(a).state - locationsModel.GetLocationState(b).state;
            });

            foreach (var location in locations)
            {
                CreateText("Location", location.locationName + ": " + locationsModel.GetLocationState(location).state, layout.transform);
            }
        }

        StandardText CreateText(string name, string content, Transform parent)
        {
            var go = new GameObject(name);
            var layout = go.AddComponent<LayoutElement>();
            // minHeight 55 keeps each line at least that tall inside the vertical layout.
            layout.minHeight = 55;
            var text = go.AddComponent<StandardText>();
            text.text = content;
            text.fontSize = 30;
            text.color = Color.black;
            go.transform.SetParent(parent, false);
            return text;
        }
    }
}
