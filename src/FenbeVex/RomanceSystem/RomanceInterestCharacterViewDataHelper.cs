/*
 * Builds the view data for one romance character's screen. It looks up the character config and
 * romance data and enables the call and breakup buttons only when the phone can be shown. It also
 * works out the cooldown and its diamond skip price, lists trait progress, and runs separate
 * milestone, crisis and revive helpers. Mood, milestone state, active dates and errand unlock
 * status fill the remaining fields. Every dependency comes by injection, so the helper must be
 * injected before Get is called.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using Hollywood.Configs;
using FenbeVex.Game.GameResourceSystem.Configs;
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public class RomanceInterestCharacterViewDataHelper
    {
        [Inject] private Config config;
        [Inject] private IResourceUtils resUtils;
        
        [Inject] private ILocalizationManager localization;
        [Inject] private IResourceManager resManager;
        [Inject] private IRomanceModel romanceModel;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private ICharacterCollectionConfig characterCollectionConfig;
        [Inject] private IRelationshipHelper relationshipHelper;
        [Inject] private ITimeProvider timeProvider;
        /// <summary>
        /// Used to inject the sub-helpers that Get creates on each call.
        /// </summary>
        [Inject] private IContainer container;
        
        public RomanceInterestCharacterViewDataHelper()
        {
        }


        public RomanceCharacterViewData Get(string characterId)
        {
            var characterConfig = characterCollectionConfig.GetCharacterConfig(characterId);
            
            var viewData = new RomanceCharacterViewData();
            viewData.characterName = localization[characterConfig.characterName];
            viewData.characterDescription = localization[characterConfig.description];            
            viewData.Config = characterConfig;

            var characterData = romanceModel.GetCharacterData(characterId);
            
            // Each button needs both the model's own check and CanShowPhone1; if either is false,
            // the button is disabled.
            var romanceCallEnabled = romanceModel.GetIsRomanceCallButtonEnabled(characterId);
            if(romanceCallEnabled)
                romanceCallEnabled = globalViewModel.CanShowPhone1;

            var romanceBreakupEnabled = romanceModel.GetIsBreakupButtonEnabled(characterId);
            if (romanceBreakupEnabled)
                romanceBreakupEnabled = globalViewModel.CanShowPhone1;

            // Remaining cooldown counts only when both buttons are enabled and the tutorial is
            // complete; otherwise it is 0. A cooldown timestamp of 5000 at time 4700 gives 300.
            var timeSecLeft = (romanceBreakupEnabled && romanceCallEnabled && romanceModel.TutorialModel.isComplete) ? romanceModel.CooldownTimestamp - timeProvider.Timestamp : 0;
            var characterName = localization[characterConfig.characterName];
            var characterDescription = localization[characterConfig.description];
            // The price comes from the game config for the remaining time, and 0 is passed when no
            // cooldown applies.
            var skipAmount = config.Game.GetTimeSkipPrice(timeSecLeft);
            var skipSprite = config.GameResources.GetGameResource(GameResourceEnum.Diamonds).sprite;
            var characterSprite = resManager.LoadSpriteFromAtlas(characterConfig.characterQuestPhoneSpritePath);

            var traits = new List<RomanceTraitViewData>();
            // Matches by config reference, not by id; traits stay empty when the character has no
            // romance entry.
            var romanceCharacter = romanceModel.Config.romanceCharacters.Find(x => x.character == characterConfig);
            if(romanceCharacter!=null)
            {
                foreach (var traitConfig in romanceCharacter.traits)
                {
                    var traitId = traitConfig.name;
                    // A trait with no progress entry leaves traitProgress at its default, and that
                    // default is what IsTraitHidden and GetTraitProgress receive.
                    characterData.traits.TryGetValue(traitId,out var traitProgress);
                    var isHidden = romanceModel.IsTraitHidden(traitProgress);
                    var progress = romanceModel.GetTraitProgress(traitProgress);
                    // Hidden traits show a fixed English text instead of a localized title.
                    var name = isHidden ? "Hidden trait" : localization[traitConfig.Title];
                    
                    var traitViewData = new RomanceTraitViewData { name = name, hidden = isHidden, progress = progress };
                    traits.Add(traitViewData);
                }
            }

            // Each sub-helper is created on every call and injected through the container before
            // its Get runs.
            var milestoneViewDataHelper = new RomanceCharacterMilestoneViewDataHelper();
            container.Inject(milestoneViewDataHelper);
            var milestoneViewData = milestoneViewDataHelper.Get(characterId);
            
            var crisisViewDataHelper = new RomanceCharacterCrisisViewDataHelper();
            container.Inject(crisisViewDataHelper);
            var crisisViewData = crisisViewDataHelper.Get(characterId);

            var reviveViewDataHelper = new RomanceCharacterReviveViewDataHelper();
            container.Inject(reviveViewDataHelper);
            var reviveViewData = reviveViewDataHelper.Get(characterId);

            // The current mood is looked up in the romance character's own mood list by the stored
            // mood value.
            var characterMood = characterData.mood;
            var characterMoodConfigs = romanceCharacter.moodsConfig;
            var characterMoodConfig = characterMoodConfigs.moods.Find(x => x.mood == characterMood);
            viewData.moodTitle = localization[characterMoodConfig.title];
            viewData.moodSprite = characterMoodConfig.sprite;
            viewData.moodColor = characterMoodConfig.color;

            // set new mood
            var newCharacterMoodConfig = romanceModel.GetCharacterMoodConfig(characterId);
            // The new mood comes from the model rather than from characterData.mood, so it is
            // looked up separately from the current mood shown above.
            viewData.newMoodTitle = localization[newCharacterMoodConfig.title];
            viewData.newMoodSprite = newCharacterMoodConfig.sprite;
            viewData.newMoodColor = newCharacterMoodConfig.color;
            
            // Errands are allowed only in the Normal and Gate milestone states; Crisis and Breakup
            // each get their own flag.
            var isErrandEnabled = (characterData.milestoneState == RomanceMilestoneState.Normal || characterData.milestoneState == RomanceMilestoneState.Gate);
            viewData.isInCrisis = characterData.milestoneState == RomanceMilestoneState.Crisis;
            viewData.isInBreakup = characterData.milestoneState == RomanceMilestoneState.Breakup;
            viewData.hasActiveDate = romanceModel.HasActiveDateWith(characterData);
            // Set to false here whatever the errand state is; this method doesn't read active
            // errands.
            viewData.hasActiveErrand = false;
            // Name and description are assigned again, with the same localized values as at the
            // start.
            viewData.characterName = characterName;
            viewData.characterDescription = characterDescription;
            viewData.characterSprite = characterSprite;
            viewData.timeSecLeft = timeSecLeft;
            viewData.isCallButtonEnabled = romanceCallEnabled;
            viewData.isBreakupEnabled = romanceBreakupEnabled;
            viewData.isErrandEnabled = isErrandEnabled;
            viewData.isErrandUnlocked = romanceModel.IsErrandUnlocked(characterId);
            viewData.skipAmount = skipAmount;
            viewData.skipSprite = skipSprite;
            viewData.traits = traits;
            viewData.milestoneViewData = milestoneViewData;
            viewData.crisisViewData = crisisViewData;
            viewData.reviveViewData = reviveViewData;
            return viewData;
        }
    }
}
