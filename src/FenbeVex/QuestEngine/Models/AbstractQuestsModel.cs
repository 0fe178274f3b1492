/*
 * Keeps a set of quests in two forms. QuestVO records sit in questVos, and live QuestModel objects
 * sit in a dictionary keyed by their QuestConfig. Once questVos is filled, InitQuestModels looks
 * up each record's config, builds a model for each match and sends records without a config to
 * missingConfigs. AddNewQuest registers a model together with its record. AddQuestToList registers
 * only the model.
 */
using System;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.QuestEngine.Models
{
    public abstract class AbstractQuestsModel : Injectable, IModel, IAbstractQuestsModel
    {
        public event Action<QuestModel, int> QuestRemoved;

        [Inject]
        protected ILogger logger;

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each config can hold only
        /// one model.
        /// </summary>
        protected Dictionary<QuestConfig, QuestModel> quests;

        public List<QuestVO> questVos;

        public List<QuestVO> missingConfigs;

        public AbstractQuestsModel()
        {
            ResetQuestVos();
        }

        public void DispatchQuestRemoved(QuestModel quest, int energySpent)
        {
            QuestRemoved.Dispatch(quest, energySpent);
        }

        public void ResetQuestVos()
        {
            // Puts new empty collections in place rather than clearing the old ones, so a list
            // handed out earlier keeps its contents.
            quests = new Dictionary<QuestConfig, QuestModel>();
            questVos = new List<QuestVO>();
            missingConfigs = new List<QuestVO>();
        }

        public void InitQuestModels(IQuestCollectionConfig config)
        {
            QuestConfig questConfig = null;
            foreach (var vo in questVos)
            {
                // Any exception from the lookup is caught, and the continue still lets finally
                // run, so a failed lookup is handled like a null result. For example, a null vo
                // throws on vo.id and is then skipped in finally because both values are null. A
                // vo whose id has no config is added to missingConfigs and logged.
                try
                {
                    questConfig = config.GetQuestById(vo.id);
                }
                catch
                {
                    questConfig = null;
                    continue;
                }
                finally
                {
                    if (questConfig != null)
                    {
                        var q = new QuestModel();
                        q.Init(questConfig, vo);
                        // This runs inside finally, so a duplicate config thrown by Add leaves the
                        // loop and skips the remaining records.
                        AddQuestToList(q);
                    }
                    else if (vo != null)
                    {
                        missingConfigs.Add(vo);
                        logger.Log(string.Format("could not find quest config with id: {0}", vo.id));
                    }
                }
            }
        }

        public virtual void AddQuestToList(QuestModel quest)
        {
            quests.Add(quest.config, quest);
        }

        public virtual void AddNewQuest(QuestModel quest, QuestVO vo)
        {
            quests.Add(quest.config, quest);
            AddQuestVO(vo);
        }

        public virtual void AddNewQuest(QuestModel quest)
        {
            quests.Add(quest.config, quest);
            AddQuestVO(quest.vo);
        }

        public QuestModel GetQuest(QuestConfig questData)
        {
            QuestModel m;
            // TryGetValue leaves m null when no model exists for the config, and a null questData
            // throws ArgumentNullException.
            quests.TryGetValue(questData, out m);
            return m;
        }

        public QuestVO GetQuestVo(int questId)
        {
            foreach (QuestVO v in questVos)
            {
                if (v.id == questId)
                {
                    return v;
                }
            }
            return null;
        }

        [JsonIgnore]
        public IEnumerable<QuestModel> Quests
        {
            // This is a lazy iterator, so adding to quests while a caller is still enumerating
            // throws InvalidOperationException.
            get
            {
                foreach (KeyValuePair<QuestConfig, QuestModel> kvp in quests)
                {
                    yield return kvp.Value;
                }
            }
        }

        protected void AddQuestVO(QuestVO vo)
        {
            questVos.Add(vo);
        }
    }
}
