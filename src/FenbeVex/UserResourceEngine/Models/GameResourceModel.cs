/*
 * Holds the player's resource amounts keyed by id, along with level-up results, and serializes the
 * private fields through JsonProperty. The public properties are JsonIgnore, so each value is
 * written only once. Every read or write of an amount goes through FindOrCreateUserGameResource,
 * so unknown ids are created with amount 0. DispatchModelChanged raises OnTransactionApplied with
 * the batch. Clone copies the dictionary and all six level-up fields.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using Newtonsoft.Json;

namespace FenbeVex.UserResourceEngine.Models
{
    public class GameResourceModel : ICloneable<GameResourceModel>, Injectable, IModel, IGameResourceModel
    {
        /// <summary>
        /// user goal, in Dictionary format to be easy to save in PlayerPrefs 
        /// </summary>
        [JsonProperty]
        private Dictionary<int, GameResourceVO> userResouces;

        [JsonProperty]
        private int xpLeveledUpAmount;

        [JsonProperty]
        private int relationshipLeveledUpAmount;

        [JsonProperty]
        private int newRelationshipLevel;

        [JsonProperty]
        private string relationshipLeveledUpCharacterId;

        [JsonProperty]
        private int careerLeveledUpAmount;
        
        [JsonProperty]
        private int careerLeveledUpConfig;

        [JsonIgnore]
        public int XpLeveledUpAmount
        {
            set { xpLeveledUpAmount = value; }
            get { return xpLeveledUpAmount; }
        }

        [JsonIgnore]
        public int RelationshipLeveledUpAmount
        {
            set { relationshipLeveledUpAmount = value; }
            get { return relationshipLeveledUpAmount; }
        }

        [JsonIgnore]
        public int NewRelationshipLevel
        {
            set { newRelationshipLevel = value; }
            get { return newRelationshipLevel; }
        }

        [JsonIgnore]
        public string RelationshipLeveledUpCharacterId
        {
            set { relationshipLeveledUpCharacterId = value; }
            get { return relationshipLeveledUpCharacterId; }
        }

        [JsonIgnore]
        public int CareerLeveledUpAmount
        {
            set { careerLeveledUpAmount = value; }
            get { return careerLeveledUpAmount; }
        }
        
        [JsonIgnore]
        public int CareerLeveledUpConfig
        {
            set { careerLeveledUpConfig = value; }
            get { return careerLeveledUpConfig; }
        }
        
        public GameResourceModel()
        {
            userResouces = new Dictionary<int, GameResourceVO>();
        }

        /// <summary>
        /// acionado após a transação ser completada 
        /// com isto deve-se atualizar a UI 
        /// e salvar o usuário 
        /// (UpdateUserResourcesCommand e AutoSaveCommand acionam este evento)
        /// </summary>
        public event Action<TransactionBatch> OnTransactionApplied;

        /// <summary>
        /// Returns a new list, so callers can change it without touching the model. It also
        /// includes ids that were created only by reads.
        /// </summary>
        public IList<int> GetPresentResourcesId()
        {
            return new List<int>(userResouces.Keys);
        }

        public GameResourceVO AddNewUserGameResource(int id)
        {
            GameResourceVO newRes = new GameResourceVO(id);
            // Dictionary.Add throws ArgumentException if the id is already present, so use
            // FindOrCreateUserGameResource when the id may exist.
            userResouces.Add(id, newRes);
            return newRes;
        }

        public GameResourceVO FindOrCreateUserGameResource(int id)
        {
            userResouces.TryGetValue(id, out var res);
            // A missing id is added with amount 0, so even GetCurrentValue changes the model for a
            // new id.
            res = res ?? AddNewUserGameResource(id);
            return res;
        }

        public int GetCurrentValue(int id)
        {
            return FindOrCreateUserGameResource(id).amount;
        }

        public void SetValue(int id, int value)
        {
            GameResourceVO userRes = FindOrCreateUserGameResource(id);
            userRes.amount = value;
        }
        
        public void AddValue(int id, int value)
        {
            GameResourceVO userRes = FindOrCreateUserGameResource(id);
            // No bounds are applied. An amount of 10 plus -15 gives -5, and int arithmetic wraps
            // on overflow in the default unchecked context.
            userRes.amount += value;
        }

        public void DispatchModelChanged(TransactionBatch transaction)
        {
            OnTransactionApplied.Dispatch(transaction);
        }
        
        public GameResourceModel Clone()
        {
            // The new instance has no OnTransactionApplied subscribers, because handlers are not
            // copied.
            GameResourceModel clone = new GameResourceModel();
            
            clone.userResouces = CloneUtils.CloneDictionary(this.userResouces);
            clone.relationshipLeveledUpCharacterId = relationshipLeveledUpCharacterId;
            clone.relationshipLeveledUpAmount = relationshipLeveledUpAmount;
            clone.newRelationshipLevel = newRelationshipLevel;
            clone.xpLeveledUpAmount = xpLeveledUpAmount;
            clone.careerLeveledUpAmount = careerLeveledUpAmount;
            clone.careerLeveledUpConfig = careerLeveledUpConfig;

            return clone;
        }
    }
}
