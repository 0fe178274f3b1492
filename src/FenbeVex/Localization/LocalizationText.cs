/*
 * A TextMeshPro text component that shows the translated string for a key and can copy its styling
 * from a preset text object. Setting TextKey, or Start in play mode, translates the key, fills in
 * format arguments from FormatOnTextKey, and assigns the result to text. The text setter then
 * applies the regex rewrite, optional name highlighting and optional uppercasing before passing
 * the value to TextMeshPro. Preset styling is applied once in Awake when customPreset is set.
 */
#region

using System;
using System.Collections.Generic;
using FenbeVex.Core.UI.Text;
using FenbeVex.IoC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace FenbeVex.Localization
{
    public class LocalizationText : TextMeshProUGUI, ILocalizedText, Injectable
    {
        /// <summary>
        /// Must be set before TextKey for its arguments to be used in that update.
        /// </summary>
        public object[] FormatOnTextKey { get; set; }

        public string TextKey
        {
            get { return textKey; }
            set
            {
                // A null key is ignored and the previous text stays.
                if (value != null)
                {
                    textKey = value;

                    UpdateText();
                }
            }
        }

        [SerializeField] private bool uppercase;

        [Tooltip("the texts gets replaced by RichText color tags if string is found, see RegExpMapping config. IMPORTANT: do not forget to turn RichText on")] [SerializeField]
        public bool regExpReplacement;
        
        [SerializeField] [HideInInspector] private string textKey;
        [HideInInspector] [SerializeField] public bool substituteLocationAndCharacterNames;

        public bool isPreset;

        public TextMeshProUGUI customPreset;

        public Dictionary<TextMeshProUGUI, TextMeshProUGUI> materialCache =
            new Dictionary<TextMeshProUGUI, TextMeshProUGUI>();

        public override string text
        {
            set
            {
                // `this != null` uses Unity's overloaded check, so a destroyed component, a null
                // value or a missing font clears the text instead of throwing.
                if (this != null && value != null && this.transform != null && this.font != null)
                {
                    value = !regExpReplacement ? value : value.ReplaceRegExp();
                    if (substituteLocationAndCharacterNames)
                    {
                        var processer = this.Resolve<ITextHighlightDataStorage>();
                        value = processer.Process(value);
                    }

                    // Uppercasing comes last, so it also affects text inserted by the regex
                    // rewrite and the highlight step.
                    value = !uppercase ? value : value.ToUpper();

                    base.text = value;
                }
                else
                {
                    base.text = null;
                }
            }

            get { return base.text; }
        }

        protected override void Awake()
        {
            base.Awake();

            // A component flagged isPreset is itself a style source and never copies another
            // preset.
            if (Application.isPlaying && customPreset != null && !isPreset)
            {
                ApplyPreset(customPreset);
            }
        }

        protected override void Start()
        {
            base.Start();

            if (Application.isPlaying)
            {
                UpdateText();
            }
        }

        public void ApplyPreset(TextMeshProUGUI preset)
        {
            alignment = preset.alignment;
            color = preset.color;
            enableAutoSizing = preset.enableAutoSizing;
            font = preset.font;

            TextMeshProUGUI presetMat;

            // The cached holder is rebuilt when it is missing or its material has been lost.
            if (!materialCache.TryGetValue(preset, out presetMat) || presetMat.fontSharedMaterial == null)
            {
                string materialName = "Text_Preset_Do_Not_Delete_" + preset.fontSharedMaterial;

                // Finding a scene object by material name lets several components reuse one cloned
                // holder, even though each component has its own cache.
                GameObject lo = GameObject.Find(materialName);

                if (lo == null)
                {
                    presetMat = Instantiate(preset);
                }

                else
                {
                    presetMat = lo.GetComponent<TextMeshProUGUI>();
                }

                presetMat.name = materialName;

                if (Application.isPlaying)
                {
                    // Keeps the holder across scene loads so its material stays valid.
                    DontDestroyOnLoad(presetMat);
                }

                materialCache[preset] = presetMat;
            }

            fontSharedMaterial = presetMat.fontSharedMaterial;
            fontSize = preset.fontSize;
            fontSizeMax = preset.fontSizeMax;
            fontSizeMin = preset.fontSizeMin;
            fontStyle = preset.fontStyle;
            fontWeight = preset.fontWeight;
            lineSpacing = preset.lineSpacing;
            outlineColor = preset.outlineColor;
            outlineWidth = preset.outlineWidth;
        }
        
        private void UpdateText()
        {
            if (!string.IsNullOrEmpty(TextKey))
            {
                string textFromKey = TextKey.Translate();

                if (FormatOnTextKey != null && FormatOnTextKey.Length > 0)
                {
                    // string.Format throws FormatException when the translation references more
                    // arguments than were given, e.g. "{0} of {1}" with only one argument.
                    textFromKey = string.Format(textFromKey, FormatOnTextKey);
                }

                text = textFromKey;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
