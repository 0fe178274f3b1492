/*
 * Serializable quest definition data, plus the small nested records it points to. QuestConfig
 * holds a quest's timing, energy, pin, reward, tutorial and presentation settings. Fields marked
 * JsonIgnore are left out of Newtonsoft JSON, and HideInInspector fields are hidden from the Unity
 * inspector. Its conversation and scene-object collections are private and can be read or set only
 * through the IConversationCollection and IQuestSceneObjectsCollection interfaces.
 * QuestConversations gathers one quest's fixed conversation slots into a list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Game.CareerSystem;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.Audio;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using Hollywood.Views.HeaderViews;
using FenbeVex.Core.Utilities;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;

namespace FenbeVex.QuestEngine.Configs {
[Serializable]
public class QuestConfig : LanveTor, Injectable,
    IConversationCollection, IQuestSceneObjectsCollection {

    /// <summary>
    /// Defaults to -1 until a value is set in data.
    /// </summary>
    public int id = -1;

    [Tooltip("Live before and now will be collected automatically.")]
    public bool obsolete;
    public bool disabled;

    [HideInInspector]
    public QuestTypeEnum type;

    [HideInInspector]
    public string title;

    /// <summary>
    /// The quest texts below are excluded from JSON by JsonIgnore, unlike title above.
    /// </summary>
    [HideInInspector, JsonIgnore]
    public string questQueueSummaryText;

    [HideInInspector, JsonIgnore]
    public string questEventStartPopupText;

    [HideInInspector, JsonIgnore]
    public string questEventSidebarText;
    public CharacterConfig affiliatedCharacter;
    public CharacterConfig relationshipCharacter;

    /// <summary>
    /// Private; reached only through the explicit IConversationCollection implementation below.
    /// </summary>
    private QuestConversationCollection conversationCollection;

    [HideInInspector, JsonIgnore]
    public QuestEventChat[] eventChats;

    private QuestSceneObjectsCollection QuestSceneObjectsCollection;

    [HideInInspector]
    public QuestCharacterAnimation[] characterAnimations;

    [HideInInspector]
    public int waitTime;

    [HideInInspector]
    public int delayTime;

    [HideInInspector]
    public int failedWaitTime;

    [HideInInspector]
    public int eventDuration;

    [HideInInspector]
    public int energyRequired;

    public int pinsRequired;

    [HideInInspector]
    public QuestGoalType goalType;

    [HideInInspector, JsonIgnore]
    public PopupView popUpOnPinSpawning;

    public HomeItemConfig itemToPurchase;
    public LocationConfig uiItemLocation;

    [HideInInspector]
    public string uiItemTag;

    public List<QuestCondition> conditions = new List<QuestCondition>();
    public AudioClip eventMusic;
    public AudioClip finishMusic;

    /// <summary>
    /// Defaults to true, unlike the other flags here, which start false.
    /// </summary>
    [HideInInspector]
    public bool questCompletedAutoRewards = true;

    [HideInInspector]
    public int initialTaskAmount;

    public bool isCoop;

    [HideInInspector]
    public int requiredNumberOfFriends;

    [HideInInspector]
    public bool ignoreResourceConditionsForAvailableState;

    [HideInInspector]
    public bool autoAcceptQuest;

    [HideInInspector]
    public bool autoAvailableQuest;

    [HideInInspector]
    public bool autoStartArrivalConversation;

    [HideInInspector]
    public bool hasReward;

    [HideInInspector]
    public bool fullEnergyReward;

    [HideInInspector]
    public bool canFailAndComplete;

    [HideInInspector]
    public bool charactersCanBeAttached;

    [HideInInspector]
    public bool isTutorial;

    [HideInInspector]
    public bool playerFindLocation;

    [HideInInspector]
    public TutorialType tutorialType;

    [HideInInspector]
    public int relationshipTutorialQuestId;

    [HideInInspector]
    public CareerType careerType;

    [HideInInspector]
    public bool hideHelperText;

    [HideInInspector]
    public bool restrictedMode;

    [HideInInspector]
    public bool forceUseMapInTutorial;

    [HideInInspector]
    public bool showConversationTutorialFinger;

    [HideInInspector]
    public bool altFingerPointer;

    [HideInInspector]
    public bool notShowQuestProgressBar;

    [HideInInspector]
    public bool notShowStartEventDialog;

    [HideInInspector]
    public LocationConfig tutorialLocation;

    [HideInInspector]
    public bool isGenderSpecific;

    [HideInInspector]
    public RomanticInterest questGender;

    [JsonIgnore]
    public Sprite customStartIcon;

    [JsonIgnore, HideInInspector]
    public OutOfResourcePopup customOutOfEnergyPopUp;

    [JsonIgnore, HideInInspector]
    public PropertyValue[] customOutOfEnergyPopUpValues;

    [HideInInspector]
    public QuestCooldown localCooldown;
    public bool hideSidebar;
    public bool mysteryQuest;

    public QuestCompletedRewardWindowType questCompletedRewardPopUp;
    public bool popupAfterCollectPopup;
    public PopupView customPopUp;
    public PropertyValue[] customPopUpValues;

    [HideInInspector]
    public int turnDownQuestTime;
    public GameResourceConfig[] clues;
    public AttachableCharacter[] attachableCharacters;

    public GameResourceTransaction[] taskPinClickRewardTransaction;
    public GameResourceTransaction[] taskPinRewardTransaction;
    public GameResourceTransaction[] questCompletedTransaction;
    public GameResourceTransaction[] questFailedTransaction;
    public GameResourceTransaction[] goalTransaction;
    public bool detailedTrackingConversations;
    public bool detailedTrackingDoorsAndMap;
    public bool detailedTrackingTaskPins;

    /// <summary>
    /// Created in the initializer so a freshly constructed config has a non-null text holder, even
    /// though JSON skips this field.
    /// </summary>
    [HideInInspector, JsonIgnore]
    public TutorialQuestText tutorialQuestTexts = new TutorialQuestText();

    /// <summary>
    /// Obsolete and Disabled read their fields through GetRomanceDisabled, which returns its
    /// argument unchanged, so both equal the raw flags.
    /// </summary>
    public bool Obsolete {
        get { return GetRomanceDisabled(obsolete); }
    }

    public bool Disabled {
        get { return GetRomanceDisabled(disabled); }
    }

    bool GetRomanceDisabled(bool originalVal) {
        return originalVal;
    }

    /// <summary>
    /// Explicit implementation: the collection is visible only when the config is used as an
    /// IConversationCollection, and the same pattern applies to the scene objects below.
    /// </summary>
    QuestConversationCollection IConversationCollection.ConversationCollection {
        get { return conversationCollection; }
        set { conversationCollection = value; }
    }

    QuestSceneObjectsCollection IQuestSceneObjectsCollection.QuestSceneObjectsCollection {
        get { return QuestSceneObjectsCollection; }
        set { QuestSceneObjectsCollection = value; }
    }

    /// <summary>
    /// Any value below 1 falls back to 10: 0 or -3 reads as 10, while 4 reads as 4. The setter
    /// stores the raw value, so reading back after setting 0 gives 10.
    /// </summary>
    public int PinsRequired {
        get {
            if (pinsRequired < 1) {
                return 10;
            } else {
                return pinsRequired;
            }
        }
        set { pinsRequired = value; }
    }

    /// <summary>
    /// An unset enum field is 0, so a quest with no explicit choice gets DEFAULT, the first member.
    /// </summary>
    public enum TutorialType {
        DEFAULT,
        Status,
        Appointment,
        RelationshipQuestCall,
        CareerStartJob, 
    }
}

[Serializable]
public class QuestConversations : Injectable {
    [HideInInspector]
    public FenbeVex.DialogEngine.Scripts.Conversation callToAction;

    [HideInInspector]
    public FenbeVex.DialogEngine.Scripts.Conversation arrival;

    [HideInInspector]
    public FenbeVex.DialogEngine.Scripts.Conversation endEventComplete;

    [HideInInspector]
    public FenbeVex.DialogEngine.Scripts.Conversation endEventFailed;

    [HideInInspector]
    public FenbeVex.DialogEngine.Scripts.Conversation endEventSpentRelationship;

    /// <summary>
    /// Collects the five slots in fixed order (call to action, arrival, complete, failed, spent
    /// relationship), skipping null ones; with none set the list is empty.
    /// </summary>
    public List<FenbeVex.DialogEngine.Scripts.Conversation> GetAllConversation() {
        var conversations = new List<FenbeVex.DialogEngine.Scripts.Conversation>();

        if (callToAction != null) {
            conversations.Add(callToAction);
        }
        if (arrival != null) {
            conversations.Add(arrival);
        }
        if (endEventComplete != null) {
            conversations.Add(endEventComplete);
        }
        if (endEventFailed != null) {
            conversations.Add(endEventFailed);
        }
        if (endEventSpentRelationship != null) {
            conversations.Add(endEventSpentRelationship);
        }

        return conversations;
    }
}

[Serializable]
public class QuestEventChat {
    [HideInInspector]
    public FenbeVex.DialogEngine.Scripts.Conversation conversation;

    [HideInInspector]
    public int completedTasks;
}

[Serializable]
public class QuestCharacterAnimation {
    public CharacterConfig character;
    public string animationName;
}

[Serializable]
public class AttachableCharacter {
    public CharacterConfig character;

    public int requiredRelationshipLevel;
}

[Serializable]
public class QuestCooldown {
    public bool active;
    public int cooldownSec;
}

[Serializable]
public class TutorialQuestText {
    public string goToLocation;
    public string openMap;
    public string exitTheLocation;
    public string tapLocationOnMap;
    public string clickDialogButton;
    public string clickPinsButton;
    public string swipeToLocation;
    public string clickDecoButton;
    public string clickDecoPin;
}
}
