/*
 * QuickAccessData carries an icon and a selected flag. SetData shows the icon and picks the
 * background sprite by that flag. OnClick forwards adding and removing handlers to the onClick of
 * the Button obtained through As.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using FenbeVex.Utilities;

namespace Hollywood.Views.Relationship.RelationshipTab
{
    public class QuickAccessData
    {
        public Sprite CharacterIcon;
        public bool Selected;
    }

    public class RelationshipQuickAccessButton : MonoBehaviour
    {
        [SerializeField]
        private Image characterImage;

        [SerializeField]
        private Image backgroundImage;

        [SerializeField]
        private Sprite selectedBackground;

        [SerializeField]
        private Sprite background;

        public event UnityAction OnClick
        {
            add { this.As<Button>().onClick.AddListener(value); }
            remove { this.As<Button>().onClick.RemoveListener(value); }
        }

        public void SetData(QuickAccessData data)
        {
            this.characterImage.sprite = data.CharacterIcon;
            this.backgroundImage.sprite = data.Selected ? this.selectedBackground : this.background;
        }
    }
}
