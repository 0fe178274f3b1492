/*
 * Serializable pairing of an appointment pool type with the resource transactions it grants,
 * looked up by pool type.
 */
using System;
using System.Collections.Generic;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.RelationshipSystem
{
    [Serializable]
    public class RomanticAppointmentReward
    {
        public AppointmentPoolType poolType;
        public List<GameResourceTransaction> rewards;
    }
}
