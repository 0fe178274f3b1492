/*
 * Forwards career tutorial queries and notifications to one of two helpers. An active tutorial
 * helper serves while the tutorial checkpoint is not reached, and a shared disabled helper once it
 * is. Init injects this object and picks the helper, and each checkpoint change after that makes
 * the choice again. Every public method delegates to the current helper, so none may be called
 * before Init.
 */
namespace FenbeVex.Game.CareerSystem
{
    using System;
    using FenbeVex.CheckpointSystem;
    using IoC;

    public class CareerTutorialHelper : IDisposable, Injectable, ICareerTutorialHelper
    {
        /// <summary>
        /// One static instance serves every wrapper; it keeps no state.
        /// </summary>
        private static readonly ICareerTutorialHelper DisabledHelper = new DisabledCareerTutorialHelper();
        
        [Inject]
        private ICheckpointModel checkpointModel;

        private ICareerTutorialHelper helper;

        public void Init()
        {
            this.Inject();

            // options: DisabledHelper or real helper
            UpdateHelper();
        }

        public void Dispose()
        {
            helper.Dispose();
        }

        public bool IsActive() 
        {
            return helper.IsActive();
        }

        public bool IsCareerAccessPointAvailable(CareerType type)
        {
            return helper.IsCareerAccessPointAvailable(type);
        }

        public void OnJobPromote( CareerJobViewModel job ) 
        {
            helper.OnJobPromote( job );
        }

        public void OnJobComplete( CareerJobModel job, CareerViewModel viewModel )
        {
            helper.OnJobComplete( job, viewModel );
        }

        public void OnShowTrainingsTab( CareerViewModel viewModel )
        {
            helper.OnShowTrainingsTab( viewModel );
        }

        public void OnLevelUpHide()
        {
            helper.OnLevelUpHide();
        }

        private void UpdateHelper()
        {
            // Once the tutorial is complete, the wrapper stops listening for checkpoint changes
            // and switches to the disabled helper, so no later change switches it back.
            if ( IsTutorialComplete() )
            {
                checkpointModel.OnCheckpointChanged -= CheckpointModelOnOnCheckpointChanged;
                helper = DisabledHelper;
                return;
            }

            // A helper that still reports itself active is kept rather than rebuilt.
            if ( helper != null && helper.IsActive() )
            {
                return;
            }

            if ( helper != null )
            {
                helper.Dispose();
            }

            var activeHelper = new ActiveCareerTutorialHelper();
            activeHelper.Inject();
            
            this.helper = activeHelper;
            // Removing before adding leaves exactly one subscription, however often this runs.
            checkpointModel.OnCheckpointChanged -= CheckpointModelOnOnCheckpointChanged;
            checkpointModel.OnCheckpointChanged += CheckpointModelOnOnCheckpointChanged;
        }

        private void CheckpointModelOnOnCheckpointChanged( CheckpointVO checkpointVo )
        {
            UpdateHelper();
        }

        private bool IsTutorialComplete()
        {
            // The tutorial counts as done once this checkpoint is reached.
            return checkpointModel.IsReached( "CareerSystemTrainingPopupSeen", 1, true );
        }
    }

    /// Disabled Helper
    internal class DisabledCareerTutorialHelper : IDisposable, ICareerTutorialHelper
    {
        public bool IsActive()
        {
            return false;
        }

        public void OnJobPromote( CareerJobViewModel job )
        {
        }

        public void OnJobComplete( CareerJobModel job, CareerViewModel viewModel )
        {
        }

        /// <summary>
        /// With the tutorial off, every career access point is available.
        /// </summary>
        public bool IsCareerAccessPointAvailable( CareerType type )
        {
            return true;
        }

        public void OnShowTrainingsTab( CareerViewModel viewModel )
        {
        }

        public void OnLevelUpHide()
        {
        }

        public void Dispose()
        {
        }
    }
}
