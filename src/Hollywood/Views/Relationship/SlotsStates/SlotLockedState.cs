/*
 * Holds the info text for a slot's locked state.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.Relationship.SlotsStates
{
    public class SlotLockedState : MonoBehaviour
    {
        [SerializeField] public StandardText info;
    }
}
