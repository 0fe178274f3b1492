/*
 * Wraps one career job in a single view model used as both the sidebar item data and the details
 * data; Init must run before the properties or Dispose are used.
 */
namespace FenbeVex.Game.CareerSystem
{
    using System;
    using FenbeVex.Core.UI;
    using FenbeVex.IoC;

    public class CareerSidebarItemModel : IDisposable, ISidebarItemModel<CareerJobViewModel, CareerJobViewModel>
    {
        private CareerJobViewModel viewModel;

        public CareerJobViewModel ItemData
        {
            get { return viewModel; }
        }

        public CareerJobViewModel DetailsData
        {
            get { return viewModel; }
        }

        public void Init( ICareerJobModel job )
        {
            // The cast uses as, so a job that is not a CareerJobModel passes null to the view
            // model.
            viewModel = new CareerJobViewModel( job as CareerJobModel );
            viewModel.Inject();
        }

        public void Dispose()
        {
            viewModel.Dispose();
        }
    }
}
