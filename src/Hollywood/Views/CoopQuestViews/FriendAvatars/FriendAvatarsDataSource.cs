/*
 * Supplies a list view with friend avatar entries by building five female player characters when
 * constructed and turning each one into a face thumbnail through the photo cache. While the
 * entries are built, one photo record is registered per entry under a key derived from its list
 * position. GetItem later requests the photo for that same key, and once the sprite arrives it is
 * stored on the entry and OnUpdate is raised so the list can redraw. The list itself is not
 * replaced after construction.
 */
using Hollywood.Configs;
using FenbeVex.Controls.ListView;
using FenbeVex.Game.Clothes;
using FenbeVex.Graphic.PhotoBoothItems;
using System;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.CoopQuestViews.FriendAvatars   {
    public class FriendAvatarsDataSource : IMZListViewDataSource<FriendAvatarData> {
        /// <summary>
        /// Entries in display order, filled once by the constructor; only their thumbnails change
        /// afterwards.
        /// </summary>
        private List<FriendAvatarData> data;
        /// <summary>
        /// Resolved from the IoC container by the field initializer, which runs before the
        /// constructor body, so it is ready when TestData calls UpdateAvatars.
        /// </summary>
        private IPhotoCache photoCache = InjectableExtensions.Resolve<IPhotoCache>();
        
        /// <summary>
        /// Raised through Update whenever a requested thumbnail arrives; subscribers re-read the
        /// items to pick up the new sprite.
        /// </summary>
        public event Action OnUpdate;

        public FriendAvatarsDataSource() {
            
            data = TestData();
        }

        /// <summary>
        /// Five, the number of entries TestData builds.
        /// </summary>
        public int Count => data.Count;

        /// <summary>
        /// Returns the entry at once, even while its thumbnail is still missing. In that case it
        /// also asks the photo cache for the sprite, and the callback fills the thumbnail on the
        /// same entry object and then fires OnUpdate. Every call made while the thumbnail is still
        /// null issues another request. An index outside 0 to Count-1 throws from the list indexer.
        /// </summary>
        public FriendAvatarData GetItem(int index) {

            var item = data[index];
            if (item.thumbnail == null) {
                // Must match the key format in UpdateAvatars so that position i fetches the record
                // built from entry i's character data; for example, index 2 reads "user_avatar_2".
                string key = $"user_avatar_{index}";
                photoCache.GetPhoto(key, (sprite) => {
                    // The lambda captures item, so the sprite lands on the entry that was asked
                    // for, whenever the callback runs.
                    item.thumbnail = sprite;
                    Update();
                });
            }
            return data[index];
        }

        /// <summary>
        /// Public so callers can force a redraw; the photo callback also uses it to notify
        /// listeners.
        /// </summary>
        public void Update() {
            OnUpdate.Dispatch();
        }
        
        /// <summary>
        /// Registers one photo record per entry, keyed by position, so the cache can render each
        /// face before GetItem asks for it. All records share the same booth name and the 256 by
        /// 256 size, and differ only in the clothes and color lists taken from the entry.
        /// </summary>
        private void UpdateAvatars(List<FriendAvatarData> items) {
            
            for (var i = 0; i < items.Count; i++) {
                var cd = items[i].characterData;
                
                photoCache.SetupPhoto($"user_avatar_{i}", new PhotoRecord() {
                    PhotoBoothName = "PlayerF_Face",
                    Width = 256,
                    Height = 256,
                    clothes = cd.clothesConfigs,
                    colors = cd.colorConfigs,
                });
            }
        }
        
        /// <summary>
        /// Builds five entries that share one character config and differ only in the clothes and
        /// color config lists looked up by name, then registers their photos before returning. The
        /// first, unlabeled entry is index 0, and each numbered marker between entries gives the
        /// index of the entry that follows.
        /// </summary>
        private List<FriendAvatarData> TestData() {

            var _config = InjectableExtensions.Resolve<Config>();
            var _clothesLibrary = InjectableExtensions.Resolve<IClothesLibrary>();
            var _colorsLibrary = InjectableExtensions.Resolve<IColorsLibrary>();
            
            // Every entry below reuses this single character config.
            var c = _config.Characters.GetCharacterConfig("CharacterData_PlayerF");

            var list = new List<FriendAvatarData> {

                new FriendAvatarData() {
                    characterData = new CharacterData {
                        character = c,
                        clothesConfigs = _clothesLibrary.GetConfigs(new[] {
                            "PlayerFCustomization_Shoes01_2",
                            "PlayerFCustomization_Trousers05_2",
                            "PlayerFCustomization_Shirt02_1_2",
                            "PlayerFCustomization_Hair_06",
                            "Glasses_01",
                            "PlayerFFace_Eyebrows_2",
                            "PlayerFFace_Eyelashes_default",
                            "PlayerFFace_Nose_1",
                            "PlayerFFace_Lips_4",
                            "PlayerFFace_Eyeshape_4",
                            "PlayerFFace_4"
                        }).ToList(),

                        colorConfigs = _colorsLibrary.GetConfigs(new[] {
                            "Hair_01",
                            "Face_Skin_03",
                            "Lipstick_08",
                            "Eyeshadow_5",
                        }).ToList(),
                    }
                },
                // 1

                new FriendAvatarData() {
                    characterData = new CharacterData {
                        character = c,
                        clothesConfigs = _clothesLibrary.GetConfigs(new[] {
                            "PlayerFCustomization_Shoes01_2",
                            "PlayerFCustomization_Trousers01_2",
                            "PlayerFCustomization_Shirt01_1_4",
                            "PlayerFCustomization_Hair_02",
                            "PlayerFFace_Eyebrows_1",
                            "PlayerFFace_Eyelashes_2",
                            "PlayerFFace_Nose_1",
                            "PlayerFFace_Lips_10",
                            "PlayerFFace_Eyeshape_1",
                            "PlayerFFace_8",
                            "PlayerCustomization_Necklace01_1_3",
                        }).ToList(),
                        colorConfigs = _colorsLibrary.GetConfigs(new[] {
                            "Hair_01",
                            "Face_Skin_02",
                            "Lipstick_05",
                            "Eyeshadow_7"
                        }).ToList(),
                    }
                },
                // 2

                new FriendAvatarData() {
                    characterData = new CharacterData {
                        character = c,
                        clothesConfigs = _clothesLibrary.GetConfigs(new[] {
                            "Glasses_02",
                            "PlayerFCustomization_Shoes01_4",
                            "PlayerFCustomization_Trousers03_1",
                            "PlayerFCustomization_Shirt01_3_2",
                            "PlayerFCustomization_Hair_01",
                            "PlayerCustomization_Earrings01_2_4",
                            "PlayerFFace_Eyebrows_3",
                            "PlayerFFace_Eyelashes_3",
                            "PlayerFFace_Nose_6",
                            "PlayerFFace_Lips_8",
                            "PlayerFFace_Eyeshape_5",
                            "PlayerFFace_8",
                            "PlayerCustomization_Necklace01_1_4",
                        }).ToList(),

                        colorConfigs = _colorsLibrary.GetConfigs(new[] {
                            "Hair_05",
                            "Face_Skin_02",
                            "Lipstick_08",
                            "Eyeshadow_5",
                        }).ToList(),
                    }
                },
                // 3

                new FriendAvatarData() {
                    characterData = new CharacterData {
                        character = c,
                        clothesConfigs = _clothesLibrary.GetConfigs(new[] {
                            "PlayerFCustomization_Shoes01_4",
                            "PlayerFCustomization_Trousers03_1",
                            "PlayerFCustomization_Shirt01_3_2",
                            "PlayerFCustomization_Hair_01",
                            "PlayerCustomization_Earrings01_2_4",
                            "PlayerFFace_Eyebrows_3",
                            "PlayerFFace_Eyelashes_3",
                            "PlayerFFace_Nose_6",
                            "PlayerFFace_Lips_8",
                            "PlayerFFace_Eyeshape_5",
                            "PlayerFFace_8",
                            "PlayerCustomization_Necklace01_1_4",
                        }).ToList(),

                        colorConfigs = _colorsLibrary.GetConfigs(new[] {
                            "Hair_05",
                            "Face_Skin_02",
                            "Lipstick_08",
                            "Eyeshadow_5",
                        }).ToList(),
                    }
                },
                // 4

                new FriendAvatarData() {
                    characterData = new CharacterData {
                        character = c,
                        clothesConfigs = _clothesLibrary.GetConfigs(new[] {
                            "Glasses_02",
                            "PlayerFCustomization_Shoes01_4",
                            "PlayerFCustomization_Trousers03_1",
                            "PlayerFCustomization_Shirt01_3_2",
                            "PlayerFCustomization_Hair_01",
                            "PlayerCustomization_Earrings01_2_4",
                            "PlayerFFace_Eyebrows_3",
                            "PlayerFFace_Eyelashes_3",
                            "PlayerFFace_Nose_6",
                            "PlayerFFace_Lips_8",
                            "PlayerFFace_Eyeshape_5",
                            "PlayerFFace_8",
                            "PlayerCustomization_Necklace01_1_4",
                        }).ToList(),

                        colorConfigs = _colorsLibrary.GetConfigs(new[] {
                            "Hair_05",
                            "Face_Skin_02",
                            "Lipstick_08",
                            "Eyeshadow_5",
                        }).ToList(),
                    }
                },
            };

            // Runs before the list is handed out, so every key that GetItem requests already has a
            // record set up.
            UpdateAvatars(list);
            
            return list;
        }
    }
}
