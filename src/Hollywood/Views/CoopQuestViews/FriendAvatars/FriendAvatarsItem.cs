/*
 * Defines the per-entry data that the data source hands out and the list cell that shows it; the
 * cell copies the thumbnail into its image only once one has loaded, and otherwise leaves the
 * previous sprite in place.
 */
using FenbeVex.Controls.ListView;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CoopQuestViews.FriendAvatars  {
    
    public class FriendAvatarData {
        public FenbeVex.QuestEngine.UI.CharacterData characterData;
        public Sprite thumbnail;
    }
    
    public class FriendAvatarsItem : MZListViewItem<FriendAvatarData>{
        [SerializeField] private Image thumbnailImage;
        
        public override void SetData(FriendAvatarData data) {
            if (data.thumbnail != null) {
                thumbnailImage.sprite = data.thumbnail;
            }
        }
    }
}
