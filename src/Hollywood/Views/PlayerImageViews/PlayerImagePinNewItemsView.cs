/*
 * Empty view type that pins load by type as their new-items highlight.
 */
using FenbeVex.IoC.MCVS;
using UnityEngine;

namespace Hollywood.Views.PlayerImageViews
{
    public class PlayerImagePinNewItemsView : View
    {
    }
}
