/*
 * Binds ViewCollection to ResourceViewData items, rendered as ResourceView entries.
 */
using FenbeVex.UI;

namespace FenbeVex.GameResourceSystem
{
    public class ResourceViewCollection : ViewCollection<ResourceViewData, ResourceView>
    {
    }
}
