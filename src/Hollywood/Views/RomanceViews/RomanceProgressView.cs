/*
 * Romance type that adds nothing to RelationshipProgressView.
 */
using Hollywood.Views.Relationship;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceProgressView : RelationshipProgressView
    {
    }
}
