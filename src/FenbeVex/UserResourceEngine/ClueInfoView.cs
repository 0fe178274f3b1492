/*
 * Holds the clue panel's title text, description text and close button.
 */
using UnityEngine.UI;

using FenbeVex.UI;


namespace FenbeVex.UserResourceEngine
{
    public class ClueInfoView : UIView
    {
        public StandardText description;
        public StandardText title;
		public Button closeButton;
    }
}
