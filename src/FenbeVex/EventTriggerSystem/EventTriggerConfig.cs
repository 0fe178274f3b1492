/*
 * Event trigger configurations and a lookup over them by id. Each EventTriggerConfig holds a
 * required player level, a required completed or available quest, and changes to characters,
 * locations, home items, a checkpoint and the grind quest cap. Its id is just its name.
 * EventTriggersCollection keeps the array as given and builds a dictionary from id to config once,
 * in its constructor, so later lookups do not scan the array.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.UserResourceEngine.Models;
using System;
using UnityEngine;
using FenbeVex.Game.Characters;
using FenbeVex.Configs;
using FenbeVex.QuestEngine.Configs;
using System.Collections.Generic;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.LocationSystem;

namespace FenbeVex.EventTriggerSystem {
public class EventTriggerConfig : LanveTor {
    public int requiredPlayerLevel;
    public QuestConfig requiredQuestComplete;
    public QuestConfig requiredQuestAvailable;
    public CharacterStateChange[] characterStateChange;
    public LocationStateChange[] locationStateChange;
        public FenbeVex.Game.PlayerImageSystem.HomeItemConfig[] placePlayerImageItems;
    public CheckpointVO checkpoint;
    public bool shouldGrindQuestAmountChange;
    public int grindQuestMaxAmount;

    /// <summary>
    /// Backed by name, so two configs with the same name share an id.
    /// </summary>
    public string id {
        get { return name; }
    }
}

[Serializable]
public class CharacterStateChange {
    public CharacterConfig config;
    public CharacterStateWithMsg state;
}

public class EventTriggersCollection {
    public EventTriggerConfig[] eventTriggers { get; private set; }
    private Dictionary<string, EventTriggerConfig> idToEventTrigger = new Dictionary<string, EventTriggerConfig>();

    /// <summary>
    /// Dictionary.Add throws ArgumentException when two triggers share an id, so names must be
    /// unique within the array.
    /// </summary>
    public EventTriggersCollection(EventTriggerConfig[] eventTriggers) {
        this.eventTriggers = eventTriggers;
        foreach (EventTriggerConfig eventTrigger in eventTriggers) {
            idToEventTrigger.Add(eventTrigger.id, eventTrigger);
        }
    }

    /// <summary>
    /// A null id throws; an id with no match returns null, because TryGetValue leaves result at its
    /// default.
    /// </summary>
    public EventTriggerConfig GetEventTrigger(string id) {
        if (id == null) {
            throw new Exception("Requested Event trigger id can not be null");
        }

        EventTriggerConfig result;
        idToEventTrigger.TryGetValue(id, out result);
        return result;
    }
}
}
