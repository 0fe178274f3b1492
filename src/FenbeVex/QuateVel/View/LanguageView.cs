/*
 * Fills a dropdown with the languages known to LanguageManager and switches the current language
 * when the user picks one. UpdatePanel must run before the dropdown does anything, because it
 * resolves the manager and wires the listener.
 */
namespace FenbeVex.QuateVel.View
{
    using FenbeVex.LanguageSystem;
    using System.Collections.Generic;
    using FenbeVex.Utilities;
    using UnityEngine;
    using UnityEngine.UI;
    using IoC;
    using UI;

    public class LanguageView: UIView
    {
        [SerializeField] Dropdown dropDown;
        LanguageManager languageManager;

        public void UpdatePanel()
        {
            languageManager = this.Resolve<LanguageManager>();
            AddLanguages();
            // Removing first keeps a single listener when UpdatePanel is called again.
            dropDown.onValueChanged.RemoveAllListeners();
            dropDown.onValueChanged.AddListener(DropDownValueChanged);
        }

        void DropDownValueChanged(int id)
        {
            // The dropdown index is passed on as the id; options are built in the order of
            // Languages, so index i is the i-th entry there.
            languageManager.SetCurrentLanguage(id);
        }

        protected override void OnDestroy()
		{
			base.OnDestroy( );
            dropDown.onValueChanged.RemoveAllListeners();
        }

        void AddLanguages()
        {
            dropDown.options.Clear();
            var languages = languageManager.Languages.ToList();

            var itemsList = new List<string>();
            for (int i = 0; i < languages.Count; i++)
            {
                var lang = languages[i];
                var text = string.Format("[{0}] [{3}] {1} {2}", lang.region, lang.englishName, lang.currencySymbol, lang.culture.LCID);
                itemsList.Add(text);
            }

            dropDown.AddOptions(itemsList);
        }
    }
}
