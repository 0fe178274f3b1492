/*
 * Caches one spawned view per CharacterConfig, along with the set of quests that currently hold a
 * reference to it. A quest registers a view with the three-argument AddCharacter, reuses it
 * through TryToGetCharacter, which records it as a holder, and gives it up through RemoveReference
 * or RemoveAllReferences. Releasing a reference never evicts anything by itself. Eviction happens
 * in RunCleanup, or when a lookup finds a destroyed view, and goes through
 * RemoveCharacterFromCache, which raises OnCharacterRemoved for views that are still alive.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenbeVex.QuestEngine.Utilities
{
  public class QuestCharactersCache : Injectable
  {
    public event Action<GameObject> OnCharacterRemoved;

    /// <summary>
    /// Configs registered with the two-argument AddCharacter have no entry here, so RunCleanup only
    /// evicts them once their view is destroyed.
    /// </summary>
    private Dictionary<CharacterConfig, HashSet<QuestModel>> characterToQuests;
    private Dictionary<CharacterConfig, GameObject> characterConfigToView;

    public QuestCharactersCache()
    {
      characterToQuests = new Dictionary<CharacterConfig, HashSet<QuestModel>>();
      characterConfigToView = new Dictionary<CharacterConfig, GameObject>();
    }

    public IList<KeyValuePair<CharacterConfig, GameObject>> FindAllCharacters(Func<CharacterConfig, bool> filterFunc)
    {
      var charactersFiltered = characterConfigToView.FindAll(x => filterFunc.Invoke(x.Key));
      return charactersFiltered.ToList();
    }

    public QuestModel[] GetQuestsUsingCharacter(CharacterConfig character)
    {
      HashSet<QuestModel> referenceHolders;
      characterToQuests.TryGetValue(character, out referenceHolders);

      // Returns null rather than an empty array when the config has no reference set.
      if (referenceHolders == null)
        return null;

      return referenceHolders.ToArray();
    }

    //  Retrieve character view from cache, null if not found in cache
    public GameObject GetCharacterObject(CharacterConfig character)
    {
      GameObject characterView;

      characterConfigToView.TryGetValue(character, out characterView);

      return characterView;
    }

    public bool TryToGetCharacter(CharacterConfig config, QuestModel requester, out GameObject characterView)
    {
      var isFound = characterConfigToView.TryGetValue(config, out characterView);

      if (isFound)
      {
        if (characterView != null)
        {
          // A view from the two-argument AddCharacter has no reference set and stays out of it.
          HashSet<QuestModel> referenceHolders;
          if (characterToQuests.TryGetValue(config, out referenceHolders))
            referenceHolders.Add(requester);
        }
        else
        {
          // A destroyed view (Unity's null check) counts as a miss and its entry is dropped; no
          // event fires because the view compares to null.
          isFound = false;
          RemoveCharacterFromCache(config);
        }
      }

      return isFound;
    }

    public void AddCharacter(CharacterConfig config, QuestModel requester, GameObject characterView)
    {
      // Replaces any existing set, so quests that held this config earlier stop counting as
      // holders.
      characterToQuests[config] = new HashSet<QuestModel> { requester };
      characterConfigToView[config] = characterView;
    }

    public void AddCharacter(CharacterConfig config, GameObject characterView)
    {
      // Leaves any existing reference set for this config untouched.
      characterConfigToView[config] = characterView;
    }

    public void RemoveReference(CharacterConfig config, QuestModel referenceHolder)
    {
      HashSet<QuestModel> referenceHolders;
      if (characterToQuests.TryGetValue(config, out referenceHolders))
      {
        // An empty set stays in place until RunCleanup evicts the character.
        referenceHolders.Remove(referenceHolder);
      }
    }

    public void RemoveAllReferences(QuestModel referenceHolder)
    {
      foreach (var it in characterToQuests)
      {
        // Only the sets are changed, not the dictionary, so enumerating it here is allowed.
        it.Value.Remove(referenceHolder);
      }
    }

    public void RunCleanup()
    {
      // First find quest characters that don't have any quests attached and remove them.
      var characterConfigsToBeRemoved = characterToQuests.FindAll(x => x.Value.Count == 0)
        .Select(x => x.Key);

      // The configs are gathered into a set before any removal, so no dictionary is modified while
      // it is being enumerated, and a config matched by both checks is removed only once.
      var charactersToRemove = new HashSet<CharacterConfig>(characterConfigsToBeRemoved);

      // Secondly lets iterate all characters that have missing game objects and remove them.
      foreach (var it in characterConfigToView)
      {
        if (it.Value == null)
        {
          charactersToRemove.Add(it.Key);
        }
      }

      foreach (var characterToRemove in charactersToRemove)
      {
        RemoveCharacterFromCache(characterToRemove);
      }
    }

    public void RemoveCharacterFromCache(CharacterConfig item)
    {
      characterToQuests.Remove(item);

      // The indexer throws KeyNotFoundException if the config has no cached view.
      var characterView = characterConfigToView[item];
      if (characterView != null)
      {
        OnCharacterRemoved.Dispatch(characterView);
      }

      characterConfigToView.Remove(item);
    }
  }
}
