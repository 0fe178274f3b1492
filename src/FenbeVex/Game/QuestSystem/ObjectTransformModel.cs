/*
 * Holds plain data for quest objects to be spawned, and adds two GameObject extensions that move
 * an object under a parent and apply a stored local transform to it. Each extension reparents
 * first and only then writes local values, so the stored position and scale are read relative to
 * the new parent.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;

using UnityEngine;

using Object = UnityEngine.Object;

namespace FenbeVex.Game.QuestSystem
{
  public class ObjectsToBeSpawnedModel
  {
    public MZTuple<System.Type, Vector3, QuestCharacter> dialogButton;
    public IList<MZTuple<QuestCharacter, ObjectTransform, bool>> characters;
    public MZTuple<QuestCharacter, ObjectTransform> repeatableQuestCharacter;
    public IEnumerable<QuestTaskPin> taskPins;
    public QuestModel quest;
    public bool outside;
  }

  public class ObjectTransform
  {
    public Vector3 pos;
    public Quaternion rot;
    public Vector3 scale;
  }

  // Contains data needed to setup game object
  public class TaskPinButtonParameters
  {
    public QuestModel quest;
    public int taskId;
    public Vector3 spawnPosition;
    public TaskPinType taskPinType;
    public UserResourceEngine.Configs.GameResourceConfig discoveryItem;
  }

  public static class ObjectTransformExtension
  {
    public static void SetTransformation(this GameObject characterGameObject, ObjectTransform objectTransform, Transform parent)
    {
      var tr = characterGameObject.transform;
      // Passing false keeps the object's local values instead of its world pose, and the local
      // values are overwritten next anyway.
      tr.transform.SetParent(parent, false);

      tr.localPosition = objectTransform.pos;
      tr.localRotation = objectTransform.rot;
      tr.localScale = objectTransform.scale;
    }

    // Set character position and scale, keeping its rotation
    public static void SetPositionAndScale(this GameObject characterGameObject, ObjectTransform objectTransform, Transform parent)
    {
      var tr = characterGameObject.transform;
      // With false, localRotation is left as it was, so the old local rotation now applies
      // relative to the new parent.
      tr.transform.SetParent(parent, false);

      tr.localPosition = objectTransform.pos;
      tr.localScale = objectTransform.scale;
    }
  } // ObjectTransformExtension
} // Namespace
