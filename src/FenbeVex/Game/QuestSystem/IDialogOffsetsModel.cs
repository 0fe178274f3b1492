/*
 * Declares a lookup that returns a 2D dialog position for a scene type.
 */
using FenbeVex.SceneSystem;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem
{
    public interface IDialogOffsetsModel
    {
        Vector2 GetDialogPosition(SceneType sceneType);
    }
}
