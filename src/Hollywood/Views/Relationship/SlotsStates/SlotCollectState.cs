/*
 * Holds references to a slot's collect-state info text and rewards widget.
 */
using FenbeVex.UI;
using Hollywood.Views.Rewards;
using UnityEngine;

namespace Hollywood.Views.Relationship.SlotsStates
{
    public class SlotCollectState : MonoBehaviour
    {
        [SerializeField] public StandardText info;
        [SerializeField] public RewardsWidget rewardsWidget;
    }
}
