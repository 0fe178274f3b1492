/*
 * Stores the appointment system's data: unlocked slot ids, a pool of appointments, the
 * appointments shown as available, and the active appointments keyed by slot id. Clone builds a
 * new model with new collections through CloneUtils. Extension methods change these collections
 * and throw RomanticAppointmentException on duplicates or missing entries. Callers are expected to
 * check first with HasActiveAppointment or the IsAlready methods. Reset swaps in new empty
 * collections, so references to the old ones keep the old contents.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities;

namespace FenbeVex.RelationshipSystem
{
    public class RomanticAppointmentsModel : Injectable, ICloneable<RomanticAppointmentsModel>, IModel
    {
        /// <summary>
        /// Holds the ids of unlocked slots in the order they were unlocked; 3 is only the starting
        /// capacity, not a limit.
        /// </summary>
        public List<int> availdableSlots = new List<int>(3);

        /// <summary>
        /// FindFirstCollectedIndexInPool searches this pool for entries whose state is Collected.
        /// </summary>
        public List<RomanticAppointmentVO> appointmentsPool = new List<RomanticAppointmentVO>();
        public List<RomanticAppointmentVO> availableAppointments = new List<RomanticAppointmentVO>();

        /// <summary>
        /// Maps a slot id to the single appointment in that slot; AddActiveAppointment refuses a
        /// second appointment for an occupied slot.
        /// </summary>
        public Dictionary<int, RomanticAppointmentVO> activeAppointments = new Dictionary<int, RomanticAppointmentVO>();

        public RomanticAppointmentsModel()
        {
            
        }

        /// <summary>
        /// The slot id list is copied directly because it holds ints; the other collections are
        /// rebuilt through CloneUtils.
        /// </summary>
        public RomanticAppointmentsModel Clone()
        {
            var model = new RomanticAppointmentsModel();
            model.availdableSlots = new List<int>(availdableSlots);
            model.appointmentsPool = CloneUtils.CloneList(appointmentsPool);
            model.availableAppointments = CloneUtils.CloneList(availableAppointments);
            model.activeAppointments = CloneUtils.CloneDictionary(activeAppointments);
            return model;
        }
    }

    /// <summary>
    /// Thrown by the extension methods below when a collection would gain a duplicate or lose an
    /// entry it does not hold.
    /// </summary>
    public class RomanticAppointmentException : Exception
    {
        public RomanticAppointmentException(string message) : base(message)
        {
        
        }
    }

    public static class RomanticAppointmentsModelExtension
    {
        public static void Reset(this RomanticAppointmentsModel model)
        {
            // New instances replace the old collections rather than clearing them, so a list
            // obtained before Reset keeps its old entries.
            model.activeAppointments = new Dictionary<int, RomanticAppointmentVO>();
            model.appointmentsPool = new List<RomanticAppointmentVO>();
            model.availableAppointments = new List<RomanticAppointmentVO>();
            model.availdableSlots = new List<int>(3);
        }

        public static void AddActiveAppointment(this RomanticAppointmentsModel model, int slot, RomanticAppointmentVO appointment)
        {
            if (model.activeAppointments.ContainsKey(slot))
                throw new RomanticAppointmentException("appointment slot is already occupied");

            model.activeAppointments.Add(slot, appointment);
        }

        public static RomanticAppointmentVO GetActiveAppointment(this RomanticAppointmentsModel model, int slot)
        {
            // Returns null when the slot has no appointment, because TryGetValue leaves the out
            // value at its default.
            model.activeAppointments.TryGetValue(slot, out var appointment);
            return appointment;
        }

        /// <summary>
        /// Removes whatever is stored under slot after two checks. The slot must be occupied, and
        /// the appointment must be among the active values. The class has no Equals override, so
        /// ContainsValue compares references, and it searches the values of all slots.
        /// </summary>
        public static void RemoveActiveAppointment(this RomanticAppointmentsModel model, RomanticAppointmentVO appointment, int slot)
        {
            if (!model.activeAppointments.ContainsKey(slot))
                throw new RomanticAppointmentException($"cannot remove active appointment {appointment.id}. slot {slot} is empty");

            if (!model.activeAppointments.ContainsValue(appointment))
                throw new RomanticAppointmentException($"connot remove active appointment {appointment.id}. it does not exist in the list of active appointment for slot {slot}");

            model.activeAppointments.Remove(slot);
        }

        public static bool HasActiveAppointment(this RomanticAppointmentsModel model, int slot)
        {
            return model.activeAppointments.ContainsKey(slot);
        }

        public static void AddAppointmentToPool(this RomanticAppointmentsModel model, RomanticAppointmentVO appointment)
        {
            var list = model.appointmentsPool;
            // Duplicates are detected by id rather than by reference, so a clone with the same id
            // is rejected too.
            var exists = list.Find(x => x.id == appointment.id) != null;

            if (exists)
                throw new RomanticAppointmentException($"cannot *add* appointment {appointment.id}. it is already in the pool of available appointments");

            list.Add(appointment);
        }

        /// <summary>
        /// Like AddAppointmentToPool, but it places the appointment at index. List.Insert accepts
        /// indexes from 0 to Count and throws ArgumentOutOfRangeException outside that range.
        /// </summary>
        public static void InsertAppointmentToPool(this RomanticAppointmentsModel model, int index, RomanticAppointmentVO appointment)
        {
            var list = model.appointmentsPool;
            var exists = list.Find(x => x.id == appointment.id) != null;

            if (exists)
                throw new RomanticAppointmentException($"cannot *insert* appointment {appointment.id}. it is already in the pool of available appointments");

            list.Insert(index, appointment);
        }

        public static int FindFirstCollectedIndexInPool(this RomanticAppointmentsModel model)
        {
            // Returns -1 when no pool entry is in the Collected state, as FindIndex does when
            // nothing matches.
            return model.appointmentsPool.FindIndex(x => x.state.type == AppointmentStateEnum.Collected);
        }

        public static void RemoveFromPool(this RomanticAppointmentsModel model, RomanticAppointmentVO appointment)
        {
            var list = model.appointmentsPool;
            // Unlike the add methods, which match by id, removal matches by reference, so a clone
            // with the same id is not found and causes the exception.
            if (!list.Contains(appointment))
                throw new RomanticAppointmentException($"cannot remove appointment {appointment.id}. it is not in the appointments pool");

            list.Remove(appointment);
        }

        public static void AddAvailableAppointment(this RomanticAppointmentsModel model, RomanticAppointmentVO appointment)
        {
            var list = model.availableAppointments;
            var exists = list.Find(x => x.id == appointment.id) != null;

            if (exists)
                throw new RomanticAppointmentException($"cannot add appointment {appointment.id}. it is already in the list of available appointments");

            list.Add(appointment);
        }

        public static void RemoveAvailableAppointment(this RomanticAppointmentsModel model, RomanticAppointmentVO appointment)
        {
            var list = model.availableAppointments;
            if (!list.Contains(appointment))
                throw new RomanticAppointmentException($"cannot remove appointment {appointment.id}. it is not in the list of available appointments");

            list.Remove(appointment);
        }

        /// <summary>
        /// Unlocking an already unlocked id throws; otherwise the id is appended to the end of the
        /// list.
        /// </summary>
        public static void UnlockSlot(this RomanticAppointmentsModel model, int slotId)
        {
            if (model.availdableSlots.Contains(slotId))
                throw new RomanticAppointmentException($"slot with id: {slotId} is already unlocked");

            model.availdableSlots.Add(slotId);
        }

        public static bool IsAlreadyAvailable(this RomanticAppointmentsModel model, RomanticAppointmentConfig config)
        {
            // A config matches an appointment when the config name equals the appointment id; the
            // next two methods use the same matching on the pool and on the active slots.
            return model.availableAppointments.Find(x => x.id == config.name) != null;
        }

        public static bool IsAlreadyNextAvailable(this RomanticAppointmentsModel model, RomanticAppointmentConfig config)
        {
            return model.appointmentsPool.Find(x => x.id == config.name) != null;
        }

        public static bool IsAlreadyActive(this RomanticAppointmentsModel model, RomanticAppointmentConfig config)
        {
            // Find on Values is an extension from FenbeVex.Utilities; the collection itself offers
            // no Find.
            return model.activeAppointments.Values.Find(x => x.id == config.name) != null;
        }
    }
}
