/*
 * Node task that finds the scene's CharacterView for a given character and saves its transform to
 * the blackboard.
 */
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Derives from ActionTask rather than RomanceAction, and reads no romance model state.
    /// </summary>
    [Category("FenbeVex/RomanceSystem")]
    public class GetCharacterTransformAction : ActionTask
    {
        public  BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<Transform> saveTransformAs;

        protected override string info
        {
            get { return "Transform of " + character + " as " + saveTransformAs; }
        }

        protected override void OnExecute()
        {
            // FindObjectsOfType scans the loaded scene objects on every run, and the first view
            // with a matching id wins.
            var views = GameObject.FindObjectsOfType<CharacterView>();
            foreach (var view in views)
            {
                if (view.CharacterId != character.value.id)
                {
                    continue;
                }

                saveTransformAs.value = view.transform;
                break;
            }

            // Ends with success even when no view matches, leaving the blackboard value as it was.
            EndAction(true);
        }
    }
}
