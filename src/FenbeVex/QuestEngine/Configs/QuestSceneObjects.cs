/*
 * Serializable per-location quest scene data (location, indices, house, quest state, characters
 * and task pins), plus a list wrapper. Vector3 is a struct, so each read of the static vectors
 * returns an independent value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using FenbeVex.Core.Utilities;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.QuestEngine.Configs {

[Serializable]
public class QuestSceneObjects {

    public static Vector3 MaxItemPosition {
        get {
            return new Vector3(12000f, -1000f, -2000f);
        }
    }

    public static Vector3 MaxPinYPosition {
        get {
            return new Vector3(-400f, -570f, -60f);
        }
    }

    public int locationIndex;
    public int prevLocationIndex;
    public LocationConfig location;
    public HouseConfig inFrontOfHouse;
    public QuestStateEnum state;

    /// <summary>
    /// Characters are left out of JSON, while task pins are written.
    /// </summary>
    [JsonIgnore]
    public List<QuestCharacter> questCharacters = new List<QuestCharacter>();

    public List<QuestTaskPin> questTaskPins = new List<QuestTaskPin>();
}


public class QuestSceneObjectsCollection : LanveTor {
    public List<QuestSceneObjects> questSceneObjects = new List<QuestSceneObjects>();
}
}
