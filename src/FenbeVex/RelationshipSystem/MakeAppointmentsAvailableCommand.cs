/*
 * Tops up the available list with at most one pick for each pool type, Short, Medium and Long.
 * Types already present among the available appointments are skipped. For each missing type, while
 * the list is below MaxAvailableAppointments, the first pool entry of that type is moved from the
 * pool into the available list.
 */
using System.Collections.Generic;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using System.Linq;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.RelationshipSystem
{
    public class MakeAppointmentsAvailableCommand : Command
    {
        [Inject]
        private RomanticAppointmentsModel model;
        [Inject]
        private IGameResourceModel resourceModel;
        [Inject]
        private IGameResourceCollection gameResourceCollection;        
        [Inject]
        private IResourceUtils resourceUtils;    
        [Inject]
        private ITimeProvider timeProvider;   
        [Inject]
        private RomanticAppointmentsViewModel viewModel;    
        [Inject]
        private RomanticAppointmentConfigCollection romanticConfig;   

        public MakeAppointmentsAvailableCommand()
        {
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                return GetErrors();
            }
        }

        public override bool ShouldFlush
        {
            get
            {
                return true;
            }
        }

        public override CommandResult Execute()
        {
            if (!CanExecute)
            {
                return new CommandResult(false, false);
            }

            // Worked case: the available list holds one Short, so Medium and Long remain. With a
            // maximum of 3, one Medium and then one Long are moved if the pool has them; with a
            // maximum of 2, the loop stops after the Medium.
            List<AppointmentPoolType> toFindPool = new List<AppointmentPoolType> {AppointmentPoolType.Short,AppointmentPoolType.Medium,AppointmentPoolType.Long};
            foreach(RomanticAppointmentVO voElement in model.availableAppointments)
            {
                var config = romanticConfig.GetConfig(voElement);
                // Removing a type that is already gone does nothing, so two available entries of
                // the same type cause no problem.
                toFindPool.Remove(config.appointmentPoolType);
            }

            foreach(AppointmentPoolType type in toFindPool)
            {
                if(model.availableAppointments.Count >= romanticConfig.MaxAvailableAppointments)
                {
                    break;
                }
                // List.Find returns the first match in pool order, so entries that
                // AddAppointmentsToPoolCommand inserts at the top are taken first; a type with no
                // pool entry is skipped.
                RomanticAppointmentVO find = model.appointmentsPool.Find(vo => {
                    var config = romanticConfig.GetConfig(vo);
                    return config.appointmentPoolType==type;
                });

                if(find!=null)
                {
                    model.RemoveFromPool(find);
                    model.AddAvailableAppointment(find);
                }
            }
            return new CommandResult(true, true);
        }
        
        private CommandError[] GetErrors()
        {
            List<CommandError> errors = new List<CommandError>();           

            return errors.ToArray();
        }
    }
}
