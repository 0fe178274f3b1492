/*
 * Holds one appointment's state kind and an integer time field, and copies both into a new
 * instance when cloned.
 */
using FenbeVex.Core.Patterns.Clone;
using UnityEngine;

namespace FenbeVex.RelationshipSystem
{
    public class RomanticAppointmentState : ICloneable<RomanticAppointmentState>
    {
        public AppointmentStateEnum type;
        public int statedAt;

        public RomanticAppointmentState Clone()
        {
            var model = new RomanticAppointmentState();
            model.type = type;
            model.statedAt = statedAt;
            return model;
        }
    }
}
