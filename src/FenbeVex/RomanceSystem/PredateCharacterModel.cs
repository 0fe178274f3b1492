/*
 * Builds per-character pre-date models that pair a date config's mandatory and optional task
 * configs with the saved task state. The factory creates the model, initialises it, and then has
 * the container inject it. Each read of MandatoryTask or OptionalTask builds a new wrapper.
 */
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTaskWrapper
    {
        public string taskId;
        public RomanceTaskConfig Config;
        public RomanceTaskData Data;

        public bool Mandatory;
    }
    
    public class PredateCharacterModelFactory : IPredateModelFactory
    {
        [Inject]
        private IContainer container;

        public IPredateCharacterModel Create(PredateData data, RomanceDateConfig dateConfig)
        {
            var model = new PredateCharacterModel();
            model.Init(data, dateConfig);
            
            container.Inject(model);
            
            return model;
        }
    }

    public class PredateCharacterModel : IPredateCharacterModel
    {
        [Inject]
        private IRomanceTaskLibrary taskLibrary;
        
        private PredateData data;
        private RomanceDateConfig dateConfig;
        private IList<RomanceTaskWrapper> cachedTasks;

        public RomanceTaskWrapper MandatoryTask { get { return this.GetTaskWrapper(this.dateConfig.mandatoryTask, true); } }
        public RomanceTaskWrapper OptionalTask { get { return this.GetTaskWrapper(this.dateConfig.optionalTask, false); } }

        public void Init(PredateData data, RomanceDateConfig dateConfig)
        {
            this.data = data;
            this.dateConfig = dateConfig;
        }

        private RomanceTaskWrapper GetTaskWrapper(RomanceTaskConfig taskConfig, bool mandatory)
        {
            // The saved entry is looked up by the task config's name. If none exists, the new
            // RomanceTaskData is not added to data.Tasks, so setting finished on it is not stored;
            // FinishRomancePredateTaskCommand adds missing entries instead.
            this.data.Tasks.TryGetValue(taskConfig.name, out var taskData);

            return new RomanceTaskWrapper 
            { 
                taskId = taskConfig.name,
                Config = taskConfig,
                Mandatory = mandatory,
                Data = taskData ?? new RomanceTaskData() 
            };
        }
    }
}
