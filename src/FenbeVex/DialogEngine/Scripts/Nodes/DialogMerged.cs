/*
 * Defines the DialogMerged node: a DialogBaseMerged whose Init marks it as a Dialog with a 150x65
 * box at (10,10). It also carries character poses and special-animation settings that JSON skips.
 */
using System;
using FenbeVex.Localization;
using UnityEngine;
using Newtonsoft.Json;

namespace FenbeVex.DialogEngine.Scripts.Nodes
{
    [Serializable]
    public class DialogMerged : DialogBaseMerged
    {
        [JsonIgnore] public CharacterPoses[] characterPoses;
        [JsonIgnore] public bool specialAnimation;
        [JsonIgnore] public float specialAnimationTime = 3f;

        public override void Init()
        {
            base.Init();
            dialogType = DialogType.Dialog;
            dialogRect = new Rect(10, 10, 150, 65);
        }
    }
}
