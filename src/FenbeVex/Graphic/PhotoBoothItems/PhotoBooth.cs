/*
 * Hosts a character that a dedicated camera renders into a texture on demand. Awake injects
 * dependencies, builds the character under the placeholder and disables the camera, so it renders
 * only through the explicit Render call in TakePicture. SetClothesAndColors dresses the character
 * before a shot. TakePicture renders just the Photo layer into a temporary render texture and
 * returns a copied Texture2D.
 */
using UnityEngine;
using System.Collections.Generic;

using FenbeVex.IoC;
using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.Characters;
using FenbeVex.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.Graphic.Helpers;

namespace FenbeVex.Graphic.PhotoBoothItems
{
    public class PhotoBooth : MonoBehaviour
    {
        [SerializeField]
        private Camera characterCamera;

        [SerializeField]
        private Transform characterPlaceholder;

        [SerializeField]
        private CharacterConfig characterConfig;

        [Inject]
        private ICharacterFactory characterFactory;

        [Inject]
        private IDressUpHelper dressUpHelper;

        [Inject]
        private IResourceManager resourceManager;

        CharacterView characterView;

        private Shader photoShader;

        private int PhotoLayer;

        void Awake()
        {
            // Injection has to run first, because the factory used two lines below is filled by
            // it.
            InjectableExtensions.InjectMono(this, null);
            PhotoLayer = LayerMask.NameToLayer("Photo");
            characterView = characterFactory.CreateCharacterWithClothes(characterConfig);
            characterView.transform.SetParent(characterPlaceholder, false);
            characterCamera.gameObject.SetActive(false);
        }

        public void SetClothesAndColors(IList<ClothesConfig> clothes, IList<ColorConfig> colors)
        {
            dressUpHelper.DressUpCharacter(characterView, clothes, colors);
        }

        public Texture2D TakePicture(int width, int height)
        {
            var rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
            characterCamera.cullingMask = (1 << PhotoLayer);
            characterCamera.targetTexture = rt;
            // The character is given the photo layer so that the culling mask set above keeps it
            // in view.
            characterView.Layer = PhotoLayer;

            characterCamera.Render();
            var picture = TextureHelper.GetRTPixels(rt);
            characterCamera.targetTexture = null;
            rt.Release();
            Destroy(rt);
            return picture;
        }
    }
}
