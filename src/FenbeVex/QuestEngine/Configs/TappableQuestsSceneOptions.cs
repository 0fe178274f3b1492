/*
 * Serializable pairing of a location with an integer limit.
 */
using System;
using FenbeVex.LocationSystem;

namespace FenbeVex.QuestEngine.Configs {
[Serializable]
public class TappableQuestsSceneOptions {
    public LocationConfig location;

    public int limit;
}
}
