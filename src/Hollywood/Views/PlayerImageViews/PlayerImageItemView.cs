/*
 * Displays one furniture item inside a pin, either as a sprite at its native size or, when a
 * material is given, as a material-rendered image with an explicit size.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.IoC;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Models;
using Hollywood.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.Game.Events;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Utils;

namespace Hollywood.Views.PlayerImageViews
{
    public class PlayerImageItemView : BaseSceneObject
    {
        [SerializeField] protected Image image;
        
        

        public override void Init()
        {
            base.Init();

            // Keeps the sprite's aspect ratio and stops the furniture image from receiving pointer
            // raycasts.
            image.preserveAspect = true;
            image.raycastTarget = false;
        }

        /// <summary>
        /// A material takes priority: the sprite is cleared and size sets the rect. Without a
        /// material, the sprite's native size is used, and the image hides when the sprite is null.
        /// </summary>
        public void UpdateImage(Sprite value, Material material, Vector2 size)
        {
            if(material == null)
            {
                image.sprite = value;
                image.SetNativeSize();
                image.gameObject.SetActive(value != null);
            }
            else
            {
                image.sprite = null;
                image.rectTransform.sizeDelta = size;
                image.gameObject.SetActive(material != null);
            }
            
            image.material = material;
        }
    }
}
