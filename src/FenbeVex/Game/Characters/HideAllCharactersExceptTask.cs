/*
 * Fades out every on-screen character not listed in Characters through the dialog visual utility,
 * waits the one-second fade time on a coroutine, then signals completion. Characters must be set
 * before Run, since the coroutine reads it as a hash set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using UnityEngine;
using FenbeVex.Utilities;
using FenbeVex.QuestEngine.Utilities;

namespace FenbeVex.Game.Characters
{
	public class HideAllCharactersExceptTask : ISimpleTask, Injectable, IHideAllCharactersExceptTask
	{
        private const float FADE_TIME = 1f;

        [Inject] private DialogVisualUtility dialogVisualUtility;

        public IList<CharacterConfig> Characters { private get; set; }

        public void Run(Action onComplete)
        {
            CoroutineExecutor.StartCoroutine(RunCoroutine(onComplete));
        }

        private IEnumerator RunCoroutine(Action onComplete)
        {
            var excludedCharacters = Characters.ToHashSet();

            dialogVisualUtility.HideAllCharactersExcept(x => !excludedCharacters.Contains(x), FADE_TIME);

            // Waiting the same FADE_TIME keeps onComplete from firing before the fade it started
            // has run its course.
            yield return new WaitForSeconds(FADE_TIME);

            onComplete.Dispatch();
        }    
    }
}
