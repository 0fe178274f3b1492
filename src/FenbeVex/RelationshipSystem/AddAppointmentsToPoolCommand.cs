/*
 * Scans every appointment config. For each config that is not already active, available or
 * next-available and whose quest conditions are met, it creates a fresh appointment and puts it
 * into the model's pool. Configs marked addToTop go to index 0, and the others go just before the
 * first collected entry. New entries therefore stay ahead of collected appointments, which
 * CollectAppointmentSlotCommand adds back to the pool. MakeAppointmentsAvailableCommand later
 * picks from this pool in list order.
 */
using System.Collections.Generic;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using System.Linq;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Logging;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RelationshipSystem
{
    public class AddAppointmentsToPoolCommand : Command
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
        private RomanticAppointmentConfigCollection romanticConfig;   
        [Inject]
        private RomanticAppointmentsViewModel viewModel;
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private IQuestsModel questsModel;
        [Inject]
        private ICrashReporter reporter;
        
        public AddAppointmentsToPoolCommand()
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
            
            // The loop variable has the same name as the injected config collection field; inside
            // the loop it is a single config.
            foreach(var romanticConfig in romanticConfig.ConfigsMap.Values)
            {
                // Skipping configs already held in any of the three states keeps a config from
                // getting a second entry when this command runs again.
                if(model.IsAlreadyActive(romanticConfig) || model.IsAlreadyAvailable(romanticConfig) || model.IsAlreadyNextAvailable(romanticConfig))
                {
                    continue;
                }
                
                if(resourceUtils.AreQuestConditionsfulfilled(romanticConfig.availdableConditions,questsModel))
                {
                    // A new entry has zero completions and the Availdable state, stamped with the
                    // current timestamp; its id is the config's name.
                    RomanticAppointmentVO rmVo = new RomanticAppointmentVO()
                    {
                        id = romanticConfig.name,
                        timesDone = 0,
                        state = new RomanticAppointmentState
                        {
                            type = AppointmentStateEnum.Availdable,
                            statedAt = timeProvider.Timestamp
                        }
                    };

                    // A failed insert is passed to the crash reporter, and the loop goes on with
                    // the next config, so one failing entry does not stop the rest.
                    try
                    {
                        if(romanticConfig.addToTop)
                        {
                            model.InsertAppointmentToPool(0, rmVo);
                        }
                        else
                        {
                            int firstCollectedIndex = model.FindFirstCollectedIndexInPool();                        
                            // A negative result appends to the end. That covers a pool with no
                            // collected entries.
                            if(firstCollectedIndex  >= 0)
                            {
                                model.InsertAppointmentToPool(firstCollectedIndex, rmVo);
                            }
                            else
                            {
                                model.AddAppointmentToPool(rmVo);
                            }
                        }
                    }
                    catch (RomanticAppointmentException e)
                    {
                        reporter.ReportError(e.Message,e.StackTrace);
                    }
                }
            }

            return new CommandResult(true, true);
        }
        
        /// <summary>
        /// Always returns an empty array, so this command adds no execution errors of its own.
        /// </summary>
        private CommandError[] GetErrors()
        {
            List<CommandError> errors = new List<CommandError>();

            return errors.ToArray();
        }
    }
}
