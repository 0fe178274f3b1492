/*
 * Abstract base view for the romantic appointments calendar; it adds no members beyond a protected
 * constructor, so subclasses supply behavior.
 */
using FenbeVex.Configs;
using FenbeVex.LocationSystem;
using FenbeVex.RomanceSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.RelationshipSystem
{
    public abstract class RomanticAppointmentsCalenderView : FenbeVex.UI.UIView
    {
        protected RomanticAppointmentsCalenderView()
        {
        }
    }
}
