/*
 * Declares a blackboard-only Vector3 parameter for saving a character position and adds no
 * execution steps of its own.
 */
using FenbeVex.Configs;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class GetCharacterPositionAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<Vector3> saveCharacterPosition;
    }
}
