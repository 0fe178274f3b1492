/*
 * Empty interface: it declares no members and extends nothing.
 */
namespace Hollywood.Views.CareerViews
{
    public interface ICareerJobsView
    {
    }
}
