/*
 * Walks the player through buying a furniture-purchase quest's item in the decoration shop, in two
 * steps. First it points at the item's entry in the shop list, then at the buy ribbon once that
 * item is selected but not yet bought. isActive does the choosing and also stores the matching
 * helper text in a field. GetHelperText therefore only returns what the last successful isActive
 * set, and null before that. The shop view found in the scene is cached across calls. While
 * active, the step blocks input, camera swipes and the back button, and shows the finger tap.
 */
using UnityEngine;
using Hollywood.Views.DecorationViews;

using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.IoC;

using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;


namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    /// <summary>
    /// State for telling the player they should select and buy the quest's furniture item
    /// </summary>
    public class TutorialHelperStateSelectFurnitureItem : TutorialHelperState
    {
        [Inject] private PopUpManager popupManager;
        /// <summary>
        /// Written only by isActive; it keeps its last value when a later call returns false.
        /// </summary>
        string helperText;
        /// <summary>
        /// Cached shop view; it is searched for again only while it compares equal to null, which
        /// in Unity includes a destroyed object.
        /// </summary>
        DecorationShopView shopView;

        public TutorialHelperStateSelectFurnitureItem()
        {

        }

        /// <summary><see cref="TutorialHelperState.isActive"/></summary>
        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            targetObject = null;
            if (popupManager.PopupActive)
            {
                return false;
            }

            if (sensors.quest.config.goalType != QuestGoalType.FurnitureItemPurchase)
            {
                return false;
            }

            var itemToPurchase = sensors.quest.config.itemToPurchase;
            // Both must hold: the scene is in Decoration mode, and it is the scene where the item
            // is located.
            var isDecoMode = sensors.sceneMode == SceneMode.Decoration &&
                             itemToPurchase.location.SceneName == sensors.curSceneName;

            if (shopView == null)
            {
                shopView = GameObject.FindObjectOfType<DecorationShopView>();
            }

            if (shopView != null)
            {
                //decoMode open and a shop item is not selected
                if (isDecoMode)
                {
                    //if a shopitem is not selected
                    if (shopView.selectedItem == null ||
                        shopView.selectedItem.StoreItem.ImageItem.item != itemToPurchase)
                    {
                        // With no selection, or with a different item selected, this finds the
                        // entry for the quest item so the player can tap it.
                        var tutItem = shopView.ShopItems.Find(x =>
                        {
                            var item_config = x.item.StoreItem.ImageItem.item;
                            return item_config == itemToPurchase;
                        });

                        //if a shop item has been found, the tutorial object is in the store view
                        if (tutItem != null)
                        {

                            helperText = "tutorial.step.select_furniture_item".Translate();
                            targetObject = tutItem.buttonView.As<RectTransform>();
                            return true;
                        }

                    }
                    //a shop item is selected, let's check if it's the correct one, maybe show tooltip
                    else
                    {
                        // Reached only when the selected item is the quest item, so the check
                        // below comes down to whether it is still unpurchased; once it is bought,
                        // the step ends.
                        var item = shopView.selectedItem.StoreItem;
                        var item_config = shopView.selectedItem.StoreItem.ImageItem.item;
                        if (item_config == itemToPurchase && item.Purchased == false)
                        {
                            var tutItem = shopView.ShopItems.Find(x =>
                            {
                                var itemTorPurchase = x.item.StoreItem.ImageItem.item;
                                return itemTorPurchase == itemToPurchase;
                            });

                            //if a shop item has been found, the tutorial object is in the store view
                            if (tutItem != null)
                            {
                                var buttonView = tutItem.buttonView;
                                helperText = "tutorial.step.select_tobuy_furniture_item".Translate();
                                // The target moves from the item button to its buy ribbon for the
                                // purchase tap.
                                targetObject = buttonView.buyRibbon.As<RectTransform>();
                                return true;
                            }


                        }

                    }

                }

            }

            // Also reached when no shop view exists or the item has no entry in ShopItems;
            // targetObject stays null from the first line.
            return false;
        }

        /// <summary><see cref="TutorialHelperState.GetHelperText"/></summary>
        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            return helperText;
        }

        /// <summary><see cref="TutorialHelperStateSelectFurnitureItem.ShouldBlockInput"/></summary>
        public override bool ShouldBlockInput(TutorialStateSensors sensors) { return true; }

        /// <summary><see cref="TutorialHelperStateSelectFurnitureItem.HasFingerTapAnimation"/></summary>
        public override bool HasFingerTapAnimation(TutorialStateSensors sensors) { return true; }

        /// <summary><see cref="TutorialHelperStateSelectFurnitureItem.CanSwipeCamera"/></summary>
        public override bool CanSwipeCamera() { return false; }

        /// <summary><see cref="TutorialHelperStateSelectFurnitureItem.BackButtonBlocker"/></summary>
        public override bool BackButtonBlocker() { return true; }
    }
}
