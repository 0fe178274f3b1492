/*
 * Moves the story on once the current episode is finished. ExecutionErrors requires that the last
 * quest of the current episode that fits the player's romantic interest is Collected. Execute
 * advances to the next episode of the current season or, after the season's last episode, to the
 * first episode of the next season. Afterwards the tappable quest model is created if missing and
 * its completed quests are cleared.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

using FenbeVex.QuestEngine.Utilities;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using System.Collections.Generic;

using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserSystem;

using System;
using UnityEngine;

namespace FenbeVex.Controllers.Commands.Quests
{
    public class StartNextEpisodeCommand : FenbeVex.IoC.Commands.Command
    {
        [FenbeVex.IoC.Inject]
        private FenbeVex.Utilities.ITrackingUtilities trackUtil;

        [FenbeVex.IoC.Inject]
        private IQuestUtilities questUtils;

        [FenbeVex.IoC.Inject]
        private ILogger logger;

        [FenbeVex.IoC.Inject]
        private IQuestsModel    questsModel;

        [FenbeVex.IoC.Inject]
        private IQuestCollectionConfig questCollection;

        [FenbeVex.IoC.Inject]
        private UserDataModel userModel;

        public StartNextEpisodeCommand()
        {
        }

        public override CommandResult Execute()
        {
            var storyModel = questsModel.StoryQuestModel;
            EpisodeConfig[] seasonEps = questUtils.CurrentSeason.episodes;
            
            // When the current episode is not the season's last, Next is expected to find a
            // successor, and a missing one throws.
            if (seasonEps.Last() != questUtils.CurrentEpisode)
            {
                //FIND THE NEXT EPISODE
                EpisodeConfig nextEpisode = seasonEps.Next(questUtils.CurrentEpisode);
                if (nextEpisode)
                {
                    storyModel.SetCurrentEpisode(nextEpisode);
                    trackUtil.EpisodeStart(nextEpisode.id);
                }
                else
                {
                    throw new Exception("could not find next episode");
                }
            }
            else
            {
                //FIND THE NEXT SEASON
                SeasonConfig nextSeason = questCollection.AllSeasons.Next(questUtils.CurrentSeason);
                // Without a next season only a warning is logged, and a next season with no
                // episodes is skipped silently; both leave the current season and episode
                // unchanged.
                if (nextSeason)
                {
                    if (nextSeason.episodes.Length > 0)
                    {
                        EpisodeConfig firstEpOfNextSeason = nextSeason.episodes.First();

                        storyModel.SetCurrentSeason(nextSeason);
                        storyModel.SetCurrentEpisode(firstEpOfNextSeason);
                        // SetCurrentEpisode has already run even if the first entry is null; only
                        // the tracking call is skipped then.
                        if (firstEpOfNextSeason != null)
                        {
                            trackUtil.EpisodeStart(firstEpOfNextSeason.id);
                        }                       
                    }
                }
                else
                {
                    logger.LogWarning("EpisodeNotFound", "could not find next season");
                }
            }

            //RESET THE STUFF

            //Make sure we have a tappable quests model if this is the first time we go to the next ep.
            questsModel.tappableQuestsModel = questsModel.tappableQuestsModel ?? new TappableQuestsModel();
            // This clean-up runs on every path, including when no next season was found.
            questsModel.tappableQuestsModel.ClearCompletedQuests();

            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                List<CommandError> errors = new List<CommandError>(base.ExecutionErrors);

                var storyModel = questsModel.StoryQuestModel;
                var currentCompletedEpisode = questUtils.CurrentEpisode;

                if (currentCompletedEpisode != null && currentCompletedEpisode.quests != null)
                {
                    // Quests without a gender or matching the player's romantic interest are kept,
                    // so the quest checked is the last one this player can get.
                    var epStory = currentCompletedEpisode.quests.ToList().FindAll(x=>!x.isGenderSpecific || x.questGender == userModel.RomanticInterest);

                    var lastQuestConfig = epStory.Last();

                    var lastQuest = storyModel.GetQuest(lastQuestConfig);
                    // A quest never added to the story model counts as unfinished, as does any
                    // state other than Collected.
                    if (lastQuest == null || lastQuest.State != QuestStateEnum.Collected)
                    {
                        errors.Add(new CommandError("Last quest of the Episode " + questUtils.CurrentEpisode.name + " is not completed"));
                    }
                }
                else
                {
                    // With no current episode, or one without a quest list, the command is
                    // refused.
                    errors.Add(new CommandError("no current episode found"));
                }

                return errors.ToArray();
            }
        }
    } // END CLASS
} // END NAMESPACE
