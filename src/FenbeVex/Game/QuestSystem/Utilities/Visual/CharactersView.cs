/*
 * Fades out and destroys character objects removed from the quest character cache. Init subscribes
 * to the cache's removal event, and each removal starts a coroutine that fades the object over
 * DELAY seconds and destroys it after that same delay.
 */
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem.Utilities.Visual
{
    public class CharactersView : Injectable
    {
        private const float DELAY = 1;
        [Inject] private DialogVisualUtility dialogVisualUtility;
        [Inject] private GlobalViewModel viewModel;

        /// <summary>
        /// Each call adds another subscription, so calling it twice would start two fades per
        /// removal.
        /// </summary>
        public void Init()
        {
            viewModel.quests.cachedCharacters.OnCharacterRemoved += OnCharacterRemoved;
        }

        private void OnCharacterRemoved(GameObject go)
        {
            CoroutineExecutor.StartCoroutine(FadeAndDestroyCharacterCoroutine(go));
        }

        private IEnumerator FadeAndDestroyCharacterCoroutine(GameObject go)
        {
            dialogVisualUtility.FadeCharacter(go, false, DELAY);

            yield return new WaitForSeconds(DELAY);

            Object.Destroy(go);
        }
    }
}
