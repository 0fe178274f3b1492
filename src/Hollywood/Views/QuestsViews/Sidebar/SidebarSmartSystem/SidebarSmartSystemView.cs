/*
 * Sidebar view that shows one of three gate messages in its serialized text field: a relationship
 * gate naming a character, or one of two status gates, one pointing to clothes and one to
 * furniture. Each setter overwrites whatever text the previous call left.
 */
using FenbeVex.Localization;
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Sidebar.SidebarSmartSystem
{
    public class SidebarSmartSystemView : UIView
    {

        [SerializeField]
        StandardText text;

        public override void Init()
        {
            base.Init();
        }

        public void SetGrindQuestGateText(string characterName)
        {
            string aString = "You need more Relationship with {0} before you can continue the story. Tap here to earn some!";
            // Only the character name goes through Translate; the surrounding template is used
            // exactly as written.
            text.text = string.Format(aString, characterName.Translate());
        }

        public void SetStatusGateText()
        {
            string aString = "You need more Status before you can continue the story. Tap here to buy clothes!";
            text.text = aString;
        }

        public void SetStatusGateDecoText()
        {
            string aString = "You need more Status before you can continue the story. Tap here to buy furniture!";
            text.text = aString;
        }
    }
}
