/*
 * Data for two FBX asset references. Each reference has its own list of named ranges, and each
 * range is a pair of start and end integers. A message string is also kept.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;

namespace Hollywood.Configs
{
    [Serializable]
    public class AnimationConfigSettings
    {
        public string name;
        public int start;
        public int end;
    }

    public class AnimationConfig : LanveTor
    {
        public UnityEngine.Object blendsFbxObject;
        public UnityEngine.Object animsFbxObject;
        /// <summary>
        /// Both lists start empty, so a newly created instance never holds null lists.
        /// </summary>
        public List<AnimationConfigSettings> blendsConfigSetting = new List<AnimationConfigSettings>();
        public List<AnimationConfigSettings> animsConfigSetting = new List<AnimationConfigSettings>();
        public string message;
    }
}
