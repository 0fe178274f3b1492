/*
 * Declares a UIView subclass that adds no fields or behavior of its own.
 */
using FenbeVex.Game.Events;
using FenbeVex.QuestEngine.Models;
using FenbeVex.SceneSystem;
using FenbeVex.LocationSystem;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.NavigationSystem
{
    public class NavigationDoorQuestView : UIView
    {
    }
}
