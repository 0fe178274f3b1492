/*
 * Draws one quest node of the quest graph: a tinted background and two text labels, all sharing
 * one serialized alpha.
 */
namespace FenbeVex.QuateVel.View
{
    using FenbeVex.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class QuestEngineGraphNodeView : UIView
    {
        [SerializeField] Image backgroundImage;
        [SerializeField] StandardText nameText;
        [SerializeField] StandardText titleText;
        [SerializeField] float alpha;
        [SerializeField] Color textColor;

        public void SetColor(Color color)
        {
            // color is a copy passed by value, while textColor is the field itself, so its new
            // alpha is stored back.
            color.a = alpha;
            backgroundImage.color = color;

            textColor.a = alpha;
            nameText.color = textColor;
            titleText.color = textColor;
        }

        public void SetText(string nameText, string titleText)
        {
            this.nameText.text = nameText;
            this.titleText.text = titleText;
        }
    }
}
