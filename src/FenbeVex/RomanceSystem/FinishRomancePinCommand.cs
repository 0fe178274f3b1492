/*
 * Completes a romance pin for one character. Execute subtracts the given energy cost and
 * increments the character's finished-pins counter. It then resolves the pin's traits against the
 * character's traits. That adds trait points unless the result is the generic trait, always adds
 * date points, and records the interaction with the tracking service. ExecutionErrors reports a
 * resource error when energy is below the cost.
 */
using FenbeVex.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using Hollywood.Configs;
using Hollywood.Models;

namespace FenbeVex.RomanceSystem
{
    public class FinishRomancePinCommand : Command
    {
        /// <summary>
        /// An influence with this trait id gives date points but no trait points.
        /// </summary>
        private const string GenericTrait = "generic";

        [Inject]
        private Config config;

        [Inject]
        private IResourceUtils resourceUtils;

        [Inject]
        private IRomanceModel model;

        [Inject]
        private IRomanceTraitsHelper traitsHelper;

        [Inject]
        private IRomanceCharactersLibrary romanceCharacters;

        [Inject]
        private IRomancePinsTracking tracking;

        private readonly string characterId;
        /// <summary>
        /// Supplied by the caller. RomanceDatePinModel passes 1.
        /// </summary>
        private readonly int energyCost;

        private RomancePinConfig pinConfig;

        public FinishRomancePinCommand(string characterId, int energyCost, RomancePinConfig pinConfig)
        {
            this.characterId = characterId;
            this.energyCost = energyCost;
            this.pinConfig = pinConfig;
        }

        public override CommandError[] ExecutionErrors => GetErrors();

        /// <summary>
        /// Energy and the finished counter change before trait influence is applied. If
        /// ApplyTraitsInfluence throws, those two changes stay applied.
        /// </summary>
        public override CommandResult Execute()
        {
            var transactionBatch = new TransactionBatch
            {
                transaction = new[]
                {
                    GameResourceEnum.Energy.ToTransaction(config.GameResources, -energyCost)
                },
                type = TransactionBatchType.InGame
            };
            resourceUtils.ApplyTransactions(transactionBatch);

            var character = model.GetCharacterData(characterId);
            character.dateData.pinsFinished += 1;

            ApplyTraitsInfluence();

            return Command.Success;
        }

        private CommandError[] GetErrors()
        {
            var amount = resourceUtils.GetValue(GameResourceEnum.Energy);
            // For example, with energyCost 1 and a balance of 0, one ResourceError is returned.
            if (amount >= energyCost)
            {
                return Command.NoErrors;
            }

            return new[]
            {
                new ResourceError(GameResourceEnum.Energy.ResourceEnumToConfig(config.GameResources), energyCost,
                    string.Empty)
            };
        }

        private void ApplyTraitsInfluence()
        {
            var romanceCharacter = romanceCharacters.GetConfig(characterId);

            // An unknown character id throws an exception that names the id.
            if (romanceCharacter == null)
            {
                throw new System.Exception(
                    $"[{nameof(FinishRomancePinCommand)}] Can't find romance character with id: {characterId}");
            }

            // A null Traits map on the pin is replaced by an empty dictionary, so the helper
            // always receives a map.
            var influence = traitsHelper.GetTraitInfluence(pinConfig.Traits ?? new System.Collections.Generic.Dictionary<string, string>(),
                                                           romanceCharacter.traits);

            // A generic result skips trait points, but date points and tracking still run below.
            if (influence.TraitId != GenericTrait)
            {
                model.AddTraitPoints(characterId, influence.TraitId);
            }

            model.AddDatePoints(influence.Points, characterId);
            tracking.TrackInteraction(influence, characterId);
        }
    }
}
