/*
 * Gives every active MZRaycaster in the scene an empty set through RestrictClickableObjects, then
 * ends with success. Raycasters created later are not affected.
 */
using FenbeVex.Game.QuestSystem.Managers;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.StateMachines
{
    public class BlockUIAction : GameAction
    {
        protected override void OnExecute() {
            var raycasters = GameObject.FindObjectsOfType<MZRaycaster>();

            foreach (var raycaster in raycasters)
            {
                raycaster.RestrictClickableObjects(new HashSet<GameObject>());
            }

            EndAction(true);
        }
    }
}
