/*
 * One serialized recording: start and end timestamps, game-state snapshots, and ordered clicks.
 * Each click stores its object's path root first as name and sibling index, plus the milliseconds
 * since the previous click. Json.NET writes public fields, and ToJson produces the indented text
 * read back with DeserializeObject.
 */
namespace FenbeVex.ClickRecorderSystem
{
    using System.Collections.Generic;
    using Hollywood.Models;
    using FenbeVex.IoC;
    using Newtonsoft.Json;

    public class RecorderItem
    {
        public int startTime, endTime;
        public List<RecorderClickItem> clickItems;
        public GlobalModel startState;
        public GlobalModel endState;

        public RecorderItem()
        {
            this.clickItems = new List<RecorderClickItem>();
        }

        public string ToJson()
        {
            var result = JsonConvert.SerializeObject(this, Formatting.Indented);
            return result;
        }
    }

    public class RecorderClickItem
    {
        public List<ParentGameObject> parents;
        public float ms;

        public RecorderClickItem()
        {
            this.parents = new List<ParentGameObject>();
        }
    }

    public class ParentGameObject
    {
        public string name;
        public int index;
    }
}
