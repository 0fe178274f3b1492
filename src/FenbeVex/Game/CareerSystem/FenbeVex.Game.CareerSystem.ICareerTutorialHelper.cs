/*
 * Disposable tutorial helper that is told about job promotion, job completion, the trainings tab
 * and level-up hiding, and is asked about access points.
 */
using System;

namespace FenbeVex.Game.CareerSystem
{
    public interface ICareerTutorialHelper : IDisposable
    {
        bool IsActive();
        void OnJobPromote(CareerJobViewModel job);
        void OnJobComplete(CareerJobModel job, CareerViewModel viewModel);
        bool IsCareerAccessPointAvailable(CareerType type);

        void OnShowTrainingsTab(CareerViewModel viewModel);

        void OnLevelUpHide();
    }
}
