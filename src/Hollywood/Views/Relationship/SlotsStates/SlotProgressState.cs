/*
 * Holds references to a slot's in-progress info text, countdown text and progress slider.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship.SlotsStates
{
    public class SlotProgressState : MonoBehaviour
    {
        [SerializeField] public StandardText info;
        [SerializeField] public StandardText timerText;
        [SerializeField] public Slider slider;
    }
}
