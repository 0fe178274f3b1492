/*
 * Three sidebar modes: Quest, HelperText and Hidden; Quest is the zero default.
 */
namespace Hollywood.Views.Sidebar
{
    public enum SidebarMode
    {
        Quest,
        HelperText,
        Hidden
    }
}
