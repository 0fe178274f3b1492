/*
 * Lists every game resource as a line of text under the content transform when the view is
 * initialised. Init resolves the resource utilities and the resource collection, sorts the
 * resources by type, then builds one text GameObject per resource showing its name and the value
 * GetValue returns for it.
 */
namespace FenbeVex.Core.QuateVel.View
{
    using FenbeVex.Game.GameResourceSystem.Configs;
    using FenbeVex.UserResourceEngine.Configs;
    using FenbeVex.UserResourceEngine.Utils;
    using FenbeVex.Utilities;
    using FenbeVex.IoC.MCVS;
    using UI;
    using IoC;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    public class ResourcesStatus : View
    {
        [SerializeField] Transform content;

        public override void Init()
        {
            base.Init();
            var commands = this.Resolve<IResourceUtils>();
            var itemsCollection = this.Resolve<IGameResourceCollection>();
            var items = itemsCollection.GetResources();
            // List.Sort reorders this list in place, so the lines appear in ascending type order.
            items.Sort((GameResourceConfig x, GameResourceConfig y) =>
            {
                    return x.type.CompareTo(y.type);
            });

            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var go = new GameObject("Resource " + item.name);
                var layoutElement = go.AddComponent<LayoutElement>();
                layoutElement.minHeight = 40;
                var text = go.AddComponent<Text>();
                // The font is loaded from the Resources folder once for each resource line.
                text.font = Resources.Load<Font>("Fonts/Roboto-Medium");
                text.fontSize = 40;
                text.resizeTextForBestFit = true;

                // Passing false keeps the new object's local layout values instead of its world
                // position.
                go.transform.SetParent(content, false);
                text.text = item.name + ": " + commands.GetValue(item, false);
            }
        }
    }
}
