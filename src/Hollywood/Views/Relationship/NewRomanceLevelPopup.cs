/*
 * Romance-level variant that adds nothing to NewRelationshipLevelPopup.
 */
namespace Hollywood.Views.Relationship
{
    public class NewRomanceLevelPopup : NewRelationshipLevelPopup
    {
    }
}
