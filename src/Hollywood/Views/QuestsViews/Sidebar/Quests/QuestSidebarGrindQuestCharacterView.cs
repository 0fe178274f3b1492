/*
 * Shows one character's tile in the grind-quest sidebar. Assigning Data stores the character and
 * repaints the tile: it looks up the character's grind quest id, runs
 * UpdateAvailableGrindQuestsCommand for that character when the id is -1, loads the portrait from
 * the atlas and shows the relationship level and progress. IsCharacterEnabled is re-evaluated
 * every frame to drive the animator, and again on each click to decide whether OnCharacterSelected
 * fires. Init wires the button and Uninit unwires it.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System;
using Hollywood.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public class QuestSidebarGrindQuestCharacterView : UIView
    {
        [SerializeField] StandardText  levelText;
        [SerializeField] StandardText  levelValue;
        [SerializeField] Image         characterImage;
        [SerializeField] Button        characterButton;
        [SerializeField] Slider        progressBar;

        [SerializeField] Animator animator;

        [Inject] IQuestsModel          quests;
        [Inject] IGameResourceModel    resModel;
        [Inject] IResourceUtils        resUtils;

        [Inject] GameConfig gameConfig;
        [Inject] Config globalConfig;
        [Inject] IResourceManager      resourceManager;
        [Inject] ICommandExecutor commandExecutor;

        /// <summary>
        /// Must be assigned through Data before UpdateView, IsCharacterEnabled or a click runs,
        /// because each of them reads data.id.
        /// </summary>
        private CharacterConfig data;

        /// <summary>
        /// Raised with this tile as the argument, and only when IsCharacterEnabled holds at click
        /// time.
        /// </summary>
        public event Action<QuestSidebarGrindQuestCharacterView> OnCharacterSelected;

        public CharacterConfig Data
        {
            get => data;
            set
            {
                data = value;
                UpdateView();
            }
        }

        public void UpdateView()
        {
            var grindQuestModel = quests.grindQuestModel;
            var grindQuestId = grindQuestModel.GetGrindQuestIdByCharacterId(data.id);
            // The branch runs when the model returns -1 for this character; the command is then
            // executed for this single character.
            var isQuestAvailable = grindQuestId == -1;
            if (isQuestAvailable)
            {
                var command = new UpdateAvailableGrindQuestsCommand(false, new[] { data });
                commandExecutor.Execute(command);
            }

            characterImage.sprite = resourceManager.LoadSpriteFromAtlas(data.characterRelationshipSpritePath);

            var relationshipLevel = GetRelationshipLevel();
            var currentLevelCap = GameConfigHelper.GetRelationshipLevelCap(gameConfig, data);
            // At or above the cap, the level shows the max text key and the bar is full; otherwise
            // it shows the number and a fraction.
            var isMaxLevelReached = relationshipLevel.level >= currentLevelCap;
            if (isMaxLevelReached)
            {
                levelValue.TextKey = "resources.cap_max";
                progressBar.value = progressBar.maxValue;
            }
            else
            {
                levelValue.text = relationshipLevel.level.ToString();
                int pointsToNextLevel = GameConfigHelper.GetRelationshipPointsForLevel(gameConfig, data, relationshipLevel.level);
                // The float casts avoid integer division. For example, 30 points with 120 needed
                // for the next level gives 0.25 rather than 0.
                progressBar.value = (float)relationshipLevel.points / (float)pointsToNextLevel;
            }
        }

        private void Update()
        {
            if (animator != null && animator.isInitialized)
            {
                // Sets the Enable or Disable trigger every frame, so the tile follows the enabled
                // state without any explicit refresh call.
                animator.SetTrigger(IsCharacterEnabled ? "Enable" : "Disable");
            }
        }

        public override void Init()
        {
            base.Init();
            characterButton.onClick.AddListener(OnButtonClickedHandler);
        }

        public bool IsCharacterEnabled
        {
            get
            {
                // The tile is enabled only when the model has a grind quest id for this character
                // and none of the model's quests tied to this character is in a state other than
                // None, Collected or Failed.
                int grindQuestId = quests.grindQuestModel.GetGrindQuestIdByCharacterId(data.id);
                bool hasRelationshipQuest = false;
                foreach (var quest in quests.grindQuestModel.Quests)
                    if (quest.config.relationshipCharacter == data
                        && quest.State != QuestStateEnum.None
                        && quest.State != QuestStateEnum.Collected
                        && quest.State != QuestStateEnum.Failed)
                        hasRelationshipQuest = true;

                return grindQuestId != -1 && !hasRelationshipQuest;
            }
        }

        private LevelAndPoints GetRelationshipLevel()
        {
            var levelRes     = resUtils.GetValue(data.relationShipLevel);
            var pointsRes    = resUtils.GetValue(data.relationShipPoints);

            // Both the level and the points resources are read and handed to the helper, which
            // combines them into a single level and points pair.
            var level        = GameConfigHelper.GetRelationshipLevel(gameConfig, data, pointsRes, levelRes);
            return level;
        }

        public override void OnClick()
        {
            // Routes the view-level click through the same handler as the button, so the same
            // enabled check applies.
            OnButtonClickedHandler();
        }

        private void OnButtonClickedHandler()
        {
            if(IsCharacterEnabled)
                OnCharacterSelected.Dispatch(this);
        }

        public override void Uninit()
        {
            base.Uninit();
            // This removes every listener on the button, not only the one that Init added.
            characterButton.onClick.RemoveAllListeners();
        }
    }
}
