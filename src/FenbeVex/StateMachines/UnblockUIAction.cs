/*
 * Graph action that clears the click restriction on every MZRaycaster in the scene, then ends
 * immediately, whoever set the restriction.
 */
using FenbeVex.Game.QuestSystem.Managers;
using UnityEngine;

namespace FenbeVex.StateMachines
{
    public class UnblockUIAction : GameAction
    {
        protected override void OnExecute()
        {
            MZRaycaster[] raycasters = Object.FindObjectsOfType<MZRaycaster>();
            foreach (var raycaster in raycasters)
            {
                raycaster.ResetRestriction();
            }

            EndAction();
        }
    }
}
