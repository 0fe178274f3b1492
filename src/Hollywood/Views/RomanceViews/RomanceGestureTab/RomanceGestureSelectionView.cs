/*
 * Declares a PopupView subclass for choosing a gesture, with a SetData that takes one slot's data;
 * both SetData and the parameterless constructor have empty bodies, so calling them changes no
 * state.
 */
using Hollywood.Views.Rewards;
using FenbeVex.Audio;
using FenbeVex.Configs;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.RomanceSystem;
using FenbeVex.RomanceSystem.Configs;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab
{
    public class RomanceGestureSelectionView : PopupView
    {
        public RomanceGestureSelectionView()
        {
        }

        public void SetData(RomanceGestureSlotData data)
        {
        }
    }
}
