/*
 * Keeps one player character view per scene and places it horizontally. Init subscribes to
 * GameObjectEvent and selects the character config. The handler caches the CameraStartView and the
 * QuestsObjectsView transform when their events arrive; AddDefaultCharacter uses the second as the
 * parent, and camera-based placement uses the first. The view is created lazily whenever it is
 * read while missing. HandleSceneLoaded places the player by the arrival door, by the door of the
 * previous location, or at the camera start, and Uninit removes the subscription.
 */
using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.Characters
{
    public class DefaultCharacterManager : ISingleton, Injectable, IManager
    {
        /// <summary>
        /// When the spot next to a door falls within this distance of sceneBounds.xMax, the player
        /// is put on the other side of the door.
        /// </summary>
        private const int DISTANCE_TO_BOUNDS = 6000;

        [Inject]
        private IEventManager eventManager;
        [Inject]
        private ICharacterFactory characterFactory;
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private Hollywood.Configs.Config config;

        private LocationConfigCollection locations;

        private CharacterView defaultCharacterView;
        /// <summary>
        /// Reading this property, or DefaultCharacterViewPosition, can instantiate the character.
        /// </summary>
        public CharacterView DefaultCharacterView
        {
            get
            {
                AddDefaultCharacter();
                return defaultCharacterView;
            }
        }

        public Vector3 DefaultCharacterViewPosition
        {
            get => DefaultCharacterView.transform.position;
        }

        /// <summary>
        /// currentLocation from the last handled scene switch; when entering an outdoor scene, the
        /// player is placed beside the door that leads back to it.
        /// </summary>
        private LocationConfig previousLocation;

        private Transform questsObjectsViewTransform;
        private CharacterConfig characterConfig;
        private CameraStartView cameraStartView;

        /// <summary>
        /// Has to run before AddDefaultCharacter, which builds the character from the
        /// characterConfig chosen here.
        /// </summary>
        public void Init(LocationConfigCollection locations)
        {
            eventManager.AddListener<GameObjectEvent>(GameObjectEventHandler);
            characterConfig = config.Characters.GetCharacterConfig("CharacterData_PlayerF");
            this.locations = locations;
        }

        /// <summary>
        /// If these events never arrive, the character is created without a parent and camera-based
        /// placement does nothing.
        /// </summary>
        private void GameObjectEventHandler(GameObjectEvent e)
        {
            if (e.type == typeof(CameraStartView))
            {
                cameraStartView = e.transform.GetComponent<CameraStartView>();
            }
            else if (e.type == typeof(FenbeVex.QuestEngine.UI.QuestsObjectsView))
            {
                questsObjectsViewTransform = e.transform;
            }
        }

        /// <summary>
        /// Finds the door whose Location id matches and places the player to its left at its width
        /// times 5.2 outdoors or 1.2 indoors. For a door at x 1000 that is 200 wide indoors, the
        /// offset is 240 and newX is 760; with xMax at 5000 the gap is 4240, below 6000, so x
        /// becomes 1240. With no matching door it returns false and the position is unchanged.
        /// </summary>
        public bool MoveCharacterToLocation(LocationConfig location, Rect sceneBounds)
        {
            var doorViews = Object.FindObjectsOfType<Hollywood.Views.LocationSystem.DoorView>();
            var doorView = doorViews.Find(x => x.Location != null && x.Location.id == location.id);

            if (doorView != null)
            {
                var x = doorView.transform.position.x;
                var multiplier = location.outdoor ? 5.2f : 1.2f;
                var distanceToX = doorView.GetComponent<RectTransform>().rect.width * multiplier;
                var newX = x - distanceToX;

                //Comprabamos que le player no se mueva fuera de los límites de la escena.
                var distanceToSceneBoundsX = System.Math.Abs(newX - sceneBounds.xMax);
                if (distanceToSceneBoundsX < DISTANCE_TO_BOUNDS)
                {
                    distanceToX *= -1;
                    newX = x + distanceToX;
                }

                UpdatePlayerCharacterPosition(newX);

                return true;
            }

            return false;
        }

        public void HandleSceneLoaded(SceneSwitchParams para, System.Action cb)
        {
            var positionSet = false;

            // A door in the parameters counts as placed whatever MoveCharacterToLocation returns.
            if (para.door != null)
            {
                MoveCharacterToLocation(para.door, para.sceneBounds);
                positionSet = true;
            }
            else
            {
                var location = locations.GetLocationConfig(para.sceneName);

                if (location.outdoor && previousLocation != null)
                {
                    if (MoveCharacterToLocation(previousLocation, para.sceneBounds))
                        positionSet = true;
                }
            }

            if (!positionSet)
            {
                UpdatePlayerCharacterPosition();
            }

            // Recorded after placement, so the next switch sees the location being left now.
            previousLocation = para.currentLocation;

            cb?.Invoke();
        }

        public void Uninit()
        {
            eventManager.RemoveListener<GameObjectEvent>(GameObjectEventHandler);
        }

        /// <summary>
        /// Unity's null check also treats a destroyed view as missing, so the character is rebuilt
        /// after RemoveDefaultCharacter. It is parented without keeping its world position, given a
        /// SceneCharacter, scaled for the current location and placed at the camera start.
        /// </summary>
        public void AddDefaultCharacter()
        {
            if (defaultCharacterView == null || defaultCharacterView.gameObject == null)
            {
                defaultCharacterView = characterFactory.CreateCharacterWithClothes(characterConfig);

                defaultCharacterView.transform.SetParent(questsObjectsViewTransform, false);
                var sceneCharacter = defaultCharacterView.gameObject.AddComponent<SceneCharacter>();
                sceneCharacter.InjectMono();
                sceneCharacter.Init();

                Fixscale();
                UpdatePlayerCharacterPosition();
            }
        }

        public void UpdatePlayerCharacterPosition()
        {
            if (cameraStartView != null)
            {
                UpdatePlayerCharacterPosition(cameraStartView.transform.position.x);
            }
        }

        private void UpdatePlayerCharacterPosition(float newPosX)
        {
            if (defaultCharacterView != null && defaultCharacterView.gameObject != null)
            {
                // The y value is fixed and z is kept, so only x changes from call to call.
                defaultCharacterView.transform.position =
                    new Vector3(newPosX,
                        -725f,
                        defaultCharacterView.transform.position.z);
            }
        }

        public void RemoveDefaultCharacter()
        {
            if (defaultCharacterView != null && defaultCharacterView.gameObject != null)
            {
                Object.Destroy(defaultCharacterView.gameObject);
            }
        }

        /// <summary>
        /// Deactivating keeps the object, so AddDefaultCharacter does not rebuild it; the caller
        /// has to reactivate it.
        /// </summary>
        public void InactivateDefaultCharacter()
        {
            if (defaultCharacterView != null && defaultCharacterView.gameObject != null)
            {
                defaultCharacterView.gameObject.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Takes the scale from the userCharacter settings of the current location in the location
        /// model.
        /// </summary>
        private void Fixscale()
        {
            var locId = locationModel.CurrentLocationId;
            LocationConfig location = this.config.Locations.GetLocationConfig(locId);
            Vector3 scale = location.userCharacter.GetScale();
            this.defaultCharacterView.transform.localScale = scale;
        }
    }
}
