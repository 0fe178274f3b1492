/*
 * Serializable tuning values for tappable quests and tappable objects: caps, cooldowns in seconds,
 * per-location limits, click counts, reward transactions and appearance settings.
 */
using System;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.QuestEngine.Configs {
[Serializable]
public  class TappableQuestsConfig {
    public int maxTappableQuestsAmount;
    public int maxTappableQuestsCooldownSec;
    public TappableQuestsSceneOptions[] tappableQuestsSetup;

    public int tappableObjectClickAmount;
    public GameResourceTransaction[] tappableObjectRandomRewardPerTap1;
    public GameResourceTransaction[] tappableObjectRandomRewardPerTap2;
    public GameResourceTransaction[] tappableObjectFinalReward;

    public int maxTappableObjectsClicksAmount;

    public int maxTappableObjectsCooldownSec;
    /// <summary>
    /// Range(0, 1) makes the inspector show a slider limited to 0–1; values set in code are not
    /// clamped.
    /// </summary>
    [Range(0f, 1f)]
    public float propabilityForTappableObjectToAppear;
    public bool tappableObjectsAppearRandomly;
}
}
