/*
 * A popup titled "Update Code" whose OK button runs the base OK handling and then opens a fixed
 * store address in the browser.
 */
using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    public class CodeDownloadPopup : PopupView
    {
        public StandardText title;
        public override void Init()
        {
            base.Init();
            title.text = "Update Code";
            // The handler is added every time Init runs.
            this.button.onClick.AddListener(OkButtonClicked);
        }

        public override void OkButtonClicked()
        { 
            base.OkButtonClicked();
            Application.OpenURL("http://itunes.apple.com/us/app/solitaire-chronicles/idYOUR_APP_ID");
        }
    }
}
