/*
 * ScriptableObject describing one romantic appointment: its pool type, whether it is added at the
 * top, its description and its quest conditions. The non-serialized time is filled in from the
 * pool type by the config collection.
 */
using System;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using UnityEngine;

namespace FenbeVex.RelationshipSystem {
    public class RomanticAppointmentConfig : ScriptableObject {
        [NonSerialized]
        public int time;

        public AppointmentPoolType appointmentPoolType;
        public bool addToTop;
        public LocalizedString descriptionText = new LocalizedString();

        public List<QuestConditionQuest> availdableConditions = new List<QuestConditionQuest>();
    }
}
