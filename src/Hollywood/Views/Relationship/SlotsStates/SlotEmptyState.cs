/*
 * Holds the info text for a slot's empty state.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.Relationship.SlotsStates
{
    public class SlotEmptyState : MonoBehaviour
    {
        [SerializeField] public StandardText info;
    }
}
