/*
 * Computes where career characters and buttons are placed in the current scene. The x position
 * comes from the door icon under Foregrounds that matches the house's street room, or from the
 * CameraStart object when there is no house or no matching door. An offset is added to that x, and
 * y is always DoorExitY. The Foregrounds object is looked up once and cached.
 */
using System;
using Hollywood.Views.LocationSystem;
using FenbeVex.LocationSystem;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem.Actions
{
    public class CareerForegroundLayoutHelper
    {
        private const int OffsetIndoors = 200;
        private const int OffsetOutdoors = -300;

        // Y pos
        private const int DoorExitY = -340;

        /// <summary>
        /// Cached by GetForegrounds; Unity treats a destroyed object as null, so after the scene
        /// changes the lookup runs again.
        /// </summary>
        private GameObject forgrounds;

        public Vector3 GetCharacterPosition(LocationConfig street, HouseConfig house)
        {
            // FindTransform has already added an offset, so OffsetIndoors is added a second time
            // here. A door at x 1000 gives 1000 - 300 + 200 = 900, and CameraStart at x 100 gives
            // 100 + 200 + 200 = 500.
            return new Vector3(FindTransform(street, house).x + OffsetIndoors, DoorExitY);
        }
        
        public Transform GetButtonParent(LocationConfig street, HouseConfig house)
        {
            // Creates a new GameObject on every call and parents it under Foregrounds; the caller
            // owns it.
            GameObject celebatePos = new GameObject("CareerButtonSpawninigPoint");
            var care = FindTransform(street, house);
            celebatePos.transform.position = new Vector3(care.x + OffsetIndoors, DoorExitY);
            // The position is set before parenting, and SetParent keeps the world position by
            // default, so the point stays where it was computed.
            celebatePos.transform.SetParent(GetForegrounds().transform);
            return celebatePos.transform;
        }
        
        private Vector3 FindTransform(LocationConfig street, HouseConfig house)
        {
            if (house == null) return FindTransformInInternalLocation(street);
            return FindTransformInfrontOfHouse(street, house);
        }
                
        private Vector3 FindTransformInInternalLocation(LocationConfig location)
        {
            GameObject dialogPos = GameObject.Find("CameraStart");

            if (dialogPos == null)
            {
                throw new Exception("DialogPos can not be found for scene " + location.locationName);
            }

            return new Vector3(dialogPos.transform.position.x + OffsetIndoors, DoorExitY);
        }
        
        private Vector3 FindTransformInfrontOfHouse(LocationConfig street, HouseConfig house)
        {
            if (street == null) throw new ArgumentNullException("street");
            if (house == null || house.streetRoom == null) throw new ArgumentNullException("house");

            DoorIconView[] doorIcons =
                GetForegrounds().GetComponentsInChildren<DoorIconView>();
            var id = house.streetRoom.id;

            // The first door whose location id equals the street room id is used. Doors without a
            // location are skipped, and if no door matches, the position falls back to
            // CameraStart.
            foreach (DoorIconView door in doorIcons)
            {
                if (door.location != null && door.location.id == id)
                {
                    return new Vector3(door.transform.position.x + OffsetOutdoors, DoorExitY);
                }
            }

            return FindTransformInInternalLocation(street);
        }
        
        private GameObject GetForegrounds()
        {
            if (forgrounds == null)
            {
                forgrounds = GameObject.Find("Foregrounds");
                if (forgrounds == null)
                {
                    throw new InvalidOperationException("Foregrounds gameobject was not found on scene");
                }
            }

            return forgrounds;
        }
    }
}
