/*
 * Defines two option node types, one on each dialog base class. In Init, each calls the base and
 * then marks itself as an Option with a smaller 80x30 box at (10,10).
 */
using System;
using FenbeVex.Localization; using FenbeVex.UserResourceEngine.Models;
using UnityEngine;
using Newtonsoft.Json;

namespace FenbeVex.DialogEngine.Scripts.Nodes
{
    public class DialogOptionMerged : DialogBaseMerged
    {
        /// <summary>
        /// The tooltip flag and text are hidden from the inspector but remain public fields for
        /// code and JSON.
        /// </summary>
        [HideInInspector] public bool hasTooltipAsDialogOption = false;
        [HideInInspector] public string tooltipAsDialogOption;

        public override void Init()
        {
            base.Init();
            dialogType = DialogType.Option;
            dialogRect = new Rect(10, 10, 80, 30);
        }
    }

    [Serializable]
    public class DialogOption : DialogBase
    {
        [HideInInspector] public bool hasTooltipAsDialogOption = false;
        [HideInInspector] public string tooltipAsDialogOption;

        public override void Init()
        {
            base.Init();
            dialogType = DialogType.Option;
            dialogRect = new Rect(10, 10, 80, 30);
        }
    }
}
