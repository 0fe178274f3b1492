/*
 * Holds what a gesture pin shows for one character: a portrait sprite, a notification flag and the
 * list of reward entries that the gesture model builds.
 */
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Controller;
using FenbeVex.GameResourceSystem;
using FenbeVex.Game.GameResourceSystem;
using FenbeVex.Configs;
using FenbeVex.Patterns;
using UnityEngine;
using UnityEngine.Assertions;
 
namespace FenbeVex.GestureSystem
{
    public class GestureCharacterViewData : IStruct
    {
        public Sprite sprite;
 
        public bool isNotificationActive;

        public IList<ResourceViewData> resourceData;
    }
}
