/*
 * Seven romance tab ids; Auto is the zero default, followed by the six named tabs.
 */
namespace Hollywood.Views.Relationship
{
    public enum RomanceTabId
    {
        Auto,
        Relationship,
        RomanceInterest,
        RomanceActivities,
        RomanceLeaderbaord,
        RomanceGesture,
        AddressBook
    }
}
