/*
 * Serializable tutorial message entries. Each entry has matching fields for interaction,
 * thermometer threshold and reveal flags, plus the popup configs and prefabs to use.
 */
using FenbeVex.Core.UI;
using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    [System.Serializable]
    public class MessageSelector
    {
        public TraitInteraction Interaction;
        /// <summary>
        /// The inspector limits this to the range 0 to 1.
        /// </summary>
        [Range(0.0f, 1)] public float MinimumThermometerValue;
        public bool FirstTimeTraitRevealed;
        public bool TraitRevealed;
        public string UiElementId;
        /// <summary>
        /// Built only from Interaction and TraitRevealed. An interaction X with TraitRevealed true
        /// gives "X_True".
        /// </summary>
        public string id => Interaction + "_" + TraitRevealed;
        public StandartPopupConfig popupConfigOne;
        public StandartPopupConfig popupConfigTwo;
        public GameObject otherPrefabOne;
        public GameObject otherPrefabTwo;
        public StandardPopUp popupPrefab;
    }

    public class FtueDateTraitMessagesConfig : ScriptableObject
    {
        public MessageSelector[] Messages;
    }
}
