/*
 * Describes one appointment by id, state and times done; Clone gives the copy its own cloned
 * state, and a null state makes Clone throw.
 */
using FenbeVex.Core.Patterns.Clone;
using UnityEngine;

namespace FenbeVex.RelationshipSystem
{
    public class RomanticAppointmentVO : ICloneable<RomanticAppointmentVO>
    {
        public string id;
        public RomanticAppointmentState state;
        public int timesDone;

        public RomanticAppointmentVO Clone()
        {
            var model = new RomanticAppointmentVO();
            model.id = id;
            model.state = state.Clone();
            model.timesDone = timesDone;
            return model;
        }
    }
}
