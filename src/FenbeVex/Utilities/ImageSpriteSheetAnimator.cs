/*
 * Plays the sprite array once on the Image of the same object, holding each frame animationSpeed
 * seconds and stopping on the last sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.Utilities
{
    public class ImageSpriteSheetAnimator : MonoBehaviour
    {
        [SerializeField] private Sprite[] sprites;

        [SerializeField] private float animationSpeed;

        private Image image;

        // Use this for initialization
        private void Start()
        {
            // The Image is cached before the coroutine starts, since Animate writes to it.
            image = GetComponent<Image>();
            StartCoroutine(Animate());
        }

        public IEnumerator Animate()
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                image.sprite = sprites[i];
                yield return new WaitForSeconds(animationSpeed);
            }
        }
    }
}
