/*
 * Popup that shows the friend avatar list. Awake wires the close button to Hide, and Start, which
 * Unity runs after Awake, creates the data source, which builds the entries and registers their
 * photos.
 */
using Hollywood.Configs;
using FenbeVex.Controls.ListView;
using FenbeVex.QuestEngine.UI;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CoopQuestViews.FriendAvatars  {
    public class FriendAvatarsView : PopupView {
        
        [SerializeField] private Button closeButton;
        [SerializeField] private FriendAvatarsList listView;

        private void Awake() {
            closeButton.onClick.AddListener(Hide);
        }

        void Start() {
            listView.DataSource = new FriendAvatarsDataSource();
        }
    }
}
