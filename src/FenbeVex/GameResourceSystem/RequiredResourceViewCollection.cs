/*
 * Binds ViewCollection to RequiredResourceViewData items, rendered as RequiredResourceView rows.
 */
using FenbeVex.UI;

namespace FenbeVex.GameResourceSystem
{
    public class RequiredResourceViewCollection : ViewCollection<RequiredResourceViewData, RequiredResourceView>
    {
    }
}
