// Stand-in for UI Extensions' UI_InfiniteScroll: on Init it takes the scroll view's content items, which it would recycle while scrolling.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class UI_InfiniteScroll : MonoBehaviour
    {
        public readonly List<RectTransform> items = new List<RectTransform>();
        public bool initialized;

        public void Init()
        {
            items.Clear();
            var scroll = GetComponent<ScrollRect>();
            var content = scroll != null ? scroll.content : null;
            if (content != null)
            {
                foreach (Transform child in content)
                {
                    items.Add(child as RectTransform);
                }
            }
            initialized = true;
        }
    }
}
