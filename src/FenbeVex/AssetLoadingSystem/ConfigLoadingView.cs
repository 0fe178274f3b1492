using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// The startup screen that offers one button per startup config when there is a choice.
    /// </summary>
    public class ConfigLoadingView : UIView
    {
        [SerializeField] private Transform optionsPanel;
        [SerializeField] private ConfigLoadingOptionView optionPrefab;

        public ConfigLoadingOptionView AddOption(string text)
        {
            ConfigLoadingOptionView option = Instantiate(optionPrefab, optionsPanel, false);
            option.SetData(text);
            option.Active = true;
            return option;
        }
    }
}
