/*
 * Serializable season record listing its episodes. ToString gives e.g. SeasonConfig(id: 2,
 * name:Spring), fileName:x, where fileName is the inherited name.
 */
using System;
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;
using UnityEngine.Serialization;
namespace FenbeVex.QuestEngine.Configs {

[Serializable]
public class SeasonConfig : LanveTor {
    public int id;
    public string seasonName;
    public bool autoSkipTransition;
    [TextArea(3, 10)]
    public string description;
    public EpisodeConfig[] episodes;

    public override string ToString() {
        return string.Format("SeasonConfig(id: {0}, name:{1}), fileName:{2}", id, seasonName, name);
    }
}
}
