/*
 * Fills a static requirements widget from a location name, a character sprite, an optional level,
 * an icon and a description. Each element is hidden when its value is null. The whole panel is
 * hidden only when the icon, level and character are all null.
 */
using FenbeVex.UI;
using Hollywood.Views.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.LocationSystem
{
    public class LocationUnlockRequirementsWidget : UIView
    {
        [SerializeField] StandardText locationName;
        [SerializeField] Image character;
        [SerializeField] StandardText levelRequirement;
        [SerializeField] Image requirementIcon;
        [SerializeField] StandardText requirementDescription;
        [SerializeField] Transform requirementPanel;

        public void SetData(string locationName, Sprite character, int? levelRequired, Sprite requirementIcon, string requirementDescription)
        {
            // The name is assigned as a text key, while the description is assigned as literal
            // text.
            this.locationName.TextKey = locationName;
            this.requirementDescription.text = requirementDescription;
            this.character.sprite = character;

            this.requirementIcon.sprite = requirementIcon;

            // A level of 5 displays "5"; a null level displays an empty string, and the next lines
            // also hide it.
            levelRequirement.text = levelRequired == null ? string.Empty : levelRequired.Value.ToString();

            this.requirementIcon.gameObject.SetActive(requirementIcon != null);
            levelRequirement.gameObject.SetActive(levelRequired != null);
            this.character.gameObject.SetActive(character != null);

            requirementPanel.gameObject.SetActive((requirementIcon != null || levelRequired != null || character != null));
        }
    }
}
