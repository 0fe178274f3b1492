/*
 * Places one furniture slot of a location in the scene: a clickable pin that opens the decoration
 * shop for its item type, plus a child view showing the item currently placed there. Init builds
 * the pin from a prefab, the furniture view and a new-items highlight. It then subscribes to
 * PlayerImageModel changes so the shown item refreshes whenever the player image changes.
 * Visibility follows the scene mode, showing the pin only in Decoration mode. The highlight also
 * needs IsNewItem, which asks the decoration store model whether this type has new unlocked items.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using Animator = UnityEngine.Animator;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Utilities;
using FenbeVex.Enums;
using FenbeVex.Game.Events;
using FenbeVex.LocationSystem;
using FenbeVex.Audio;

namespace Hollywood.Views.PlayerImageViews
{
    public class PlayerImagePin : BaseSceneObject
    {
        private const int SHOP_OFFSET_X = 100;
        private const int SHOP_Y = -350;
        
        [SerializeField] private GameObject pinPrefab;
        [SerializeField] private Transform furnitureAnchor;
        [SerializeField] public string itemType;
        [Inject] private IScenesManager scenesManager;
        [Inject] private PlayerImageModel playerImageModel;
        [Inject] private IResourceManager resourceManager;
        [Inject] private PlayerImageShopMediator imageShopMediator;
        [Inject] private IDecorationStoreModel decorationStoreModel;
        [Inject] private AudioManager audioManager;
        
        private Image pinImage;
        private Button pinButton;

        private Vector2 furnitureOriginalPos;
        private Transform furnitureOffsetParent;
        protected PlayerImageItemView furnitureImage;
        private PlayerImagePinNewItemsView furnitureHighlightPin;
        
        private HomeItemConfig currentConfig;
        private GameObject item;

        [SerializeField, Tooltip("on click it moves the camera to bring the item in focus. for gearitems it has to show a tooltip, so the offset is needed to show the tooltip in cam viewport. so use this to adjust this offset depending on size of items at pin place")]
        public int cameraFocusOffset = 300;
        
        public HomeItemConfig CurrentConfig { get { return currentConfig; } }

        public PlayerImageItemView Furniture => furnitureImage;

        public override void Init()
        {
            base.Init();

            Destroy(this.As<Image>());
            
            // Order matters here. pinImage must exist before CreateHighlightView parents the
            // highlight under it. The button, image, highlight and prefab instance must all exist
            // before the Visible setter at the end touches them.
            item = Instantiate(pinPrefab, transform, false);
            pinButton = item.As<Button>();
            pinButton.onClick.AddListener(HandleButtonClick);
            pinImage = item.GetComponentInChildren<Image>();

            CreateImageView();
            CreateHighlightView();
            playerImageModel.OnChanged += OnPlayerImageChanged;
            
            Visible = scenesManager.CurrentSceneMode == SceneMode.Decoration;
        }

        /// <summary>
        /// Enables the furniture view's Animator and restarts the "New State" state on layer 0 from
        /// its beginning.
        /// </summary>
        public void PlayAnimation()
        {
            var anim = furnitureImage.As<Animator>();
            anim.enabled = true;
            anim.Play ("New State", 0, + 0.0f);
        }

        public bool Interactable
        {
            get { return pinButton.interactable; }
            set { pinButton.interactable = value; }
        }

        public virtual void ShowSelectedHomeItem(HomeItemConfig selectedFurnitureItem)
        {
            ShowHomeItem(selectedFurnitureItem);
        }

        /// <summary>
        /// A null config clears the furniture view. Otherwise a sprite is preferred, the material
        /// is loaded only when no sprite is found, and the config's offsets move the view away from
        /// its original position.
        /// </summary>
        private void ShowHomeItem(HomeItemConfig selectedFurnitureItem)
        {
            currentConfig = selectedFurnitureItem;
            if (currentConfig == null)
            {
                SetFurnitureSprite(null, 0, 0, null, Vector2.zero);
            }
            else
            {
                Sprite sprite = selectedFurnitureItem.GetSprite(resourceManager);
                Material material = sprite != null ? null : selectedFurnitureItem.GetMaterial(resourceManager);
                Vector2 size = currentConfig.nativeSize;
                float offsetX = currentConfig.offsetX;
                float offsetY = currentConfig.offsetY;
                SetFurnitureSprite(sprite, offsetX, offsetY, material, size);
            }
        }

        /// <summary>
        /// After the base stores the location, the pin shows the item placed there and reapplies
        /// the scene-mode visibility.
        /// </summary>
        public override void SetLocationConfig(LocationConfig locationConfig)
        {
            base.SetLocationConfig(locationConfig);
            ResetToSelectedFurnitureItem();
            Visible = scenesManager.CurrentSceneMode == SceneMode.Decoration;
        }

        /// <summary>
        /// Does nothing until a location has been set. After that it shows whatever the player
        /// image holds for this location and itemType; a null result clears the view.
        /// </summary>
        public virtual void ResetToSelectedFurnitureItem()
        {
            if (currentLocation == null)
            {
                return;
            }

            HomeItemConfig config = playerImageModel.GetItem(currentLocation, itemType);
            ShowHomeItem(config);
        }

        protected virtual PlayerImageItemView GetImageView(Transform parent)
        {
            Vector3 pos;
            return resourceManager.LoadAndInstantiate(typeof(PlayerImageItemView), parent, out pos) as PlayerImageItemView;
        }

        /// <summary>
        /// The image is reparented under a new empty object, so offsets move that parent while the
        /// image keeps its own local layout. The parent's world position is captured once here as
        /// the base for every later offset.
        /// </summary>
        protected void CreateImageView()
        {
            Transform parent = furnitureAnchor != null ? furnitureAnchor.transform : transform;
            furnitureImage = GetImageView(parent);
            furnitureImage.InjectMono();
            furnitureImage.Init();
            
            furnitureOffsetParent = new GameObject().transform;
            
            furnitureOffsetParent.SetParent(parent, false);
            furnitureImage.transform.SetParent(furnitureOffsetParent, false);

            furnitureOriginalPos = furnitureOffsetParent.transform.position;
        }

        /// <summary>
        /// The highlight is attached to the pin image's object and shifted 10 units right and 10
        /// units down in world space, with z set to 0. It starts hidden until the Visible setter
        /// shows it.
        /// </summary>
        protected virtual void CreateHighlightView()
        {
            furnitureHighlightPin = resourceManager.LoadAndInstantiate<PlayerImagePinNewItemsView>(pinImage.gameObject.transform, false);
            
            Vector3 pos = furnitureHighlightPin.transform.position;
            pos = new Vector3(pos.x + 10, furnitureHighlightPin.transform.position.y - 10);
            furnitureHighlightPin.transform.position = pos;
            furnitureHighlightPin.gameObject.SetActive(false);
        }

        private void OnPlayerImageChanged()
        {
            ResetToSelectedFurnitureItem();
        }

        protected virtual void ChangePinState(bool visible)
        {
            item.SetActive(visible);
        }

        /// <summary>
        /// Because of the &amp;&amp; short-circuit, IsNewItem rebuilds the category's store list
        /// only when visible is true.
        /// </summary>
        protected virtual void ChangeHighlightState(bool visible)
        {
            furnitureHighlightPin.gameObject.SetActive(visible && IsNewItem);
        }

        protected virtual void ChangeButtonState(bool visible)
        {
            pinButton.interactable = visible;
        }

        /// <summary>
        /// Hiding makes the pin image fully transparent and stops it from receiving raycasts.
        /// </summary>
        protected virtual void ChangeImageState(bool visible)
        {
            Color color = visible ? Color.white : new Color(0, 0, 0, 0);
            pinImage.color = color;
            pinImage.raycastTarget = visible;
        }

        /// <summary>
        /// Write-only. Applies one visibility value to the image, button, highlight and prefab
        /// instance, in that order.
        /// </summary>
        public virtual bool Visible
        {
            set
            {
                ChangeImageState(value);
                ChangeButtonState(value);
                ChangeHighlightState(value);
                ChangePinState(value);
            }
        }

        /// <summary>
        /// Offsets are added in world space to the stored original position. For example, an
        /// original position of (200, 50) with offsets 10 and -5 puts the parent at (210, 45).
        /// Assigning the Vector2 sets z to 0.
        /// </summary>
        private void SetFurnitureSprite(Sprite sprite, float offsetX, float offsetY, Material material, Vector2 size)
        {
            furnitureImage.UpdateImage(sprite, material, size);

            Vector2 pos = furnitureOriginalPos;
            pos.x += offsetX;
            pos.y += offsetY;

            furnitureOffsetParent.transform.position = pos;
        }

        protected virtual void HandleButtonClick()
        {
            ShowShop();
        }

        /// <summary>
        /// The highlight is hidden when the shop opens. It reappears only when Visible is set again
        /// and the category still has new items.
        /// </summary>
        private void ShowShop()
        {
            imageShopMediator.ShowShopPanel(itemType, this);
            furnitureHighlightPin.gameObject.SetActive(false);
            audioManager.PlaySound(audioManager.Config.clickSound, false);
        }

        /// <summary>
        /// Unhooks the button and the model event so a destroyed pin is no longer called back on
        /// player image changes.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (pinButton != null)
            {
                pinButton.onClick.RemoveAllListeners();
            }

            if (playerImageModel != null)
            {
                playerImageModel.OnChanged -= OnPlayerImageChanged;
            }

            item = null;
        }

        /// <summary>
        /// Decides visibility from the manager's current mode rather than from the argument.
        /// </summary>
        protected override void HandlerOnSceneModeChanged(SceneMode sceneMode)
        {
            Visible = scenesManager.CurrentSceneMode == SceneMode.Decoration;
        }

        protected virtual bool IsNewItem
        {
            get { return decorationStoreModel.CategoryHasNewItems(itemType); }
        }
    }
}
