/*
 * Serializable task pin data; only discoveryItem survives JSON, as every other member is
 * JsonIgnore.
 */
using System;
using Newtonsoft.Json;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.QuestEngine.Configs {

[Serializable]
public class QuestTaskPin {
    [JsonIgnore]
    public float pinPosX;

    [JsonIgnore]
    public float pinPosY;

    [JsonIgnore]
    public Transform pinTransform;

    public GameResourceConfig discoveryItem;

    [JsonIgnore]
    public string taskName;

    [JsonIgnore]
    public DirectionEnum direction;

    [JsonIgnore]
    public int clickAmount = 1;

    /// <summary>
    /// Always reports Standard; the setter discards whatever is assigned.
    /// </summary>
    [JsonIgnore]
    public TaskPinType type
    {
        get { return TaskPinType.Standard; }
        set { }
    }
}
}
