/*
 * UIView subclass with no members of its own.
 */
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.UI
{
    public class PaginationToggleWidget : UIView
    {
    }
}
