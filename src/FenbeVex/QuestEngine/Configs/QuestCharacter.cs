/*
 * Places one character in a quest scene. GetCharacterTransform turns the stored position,
 * rotation, size and facing into an ObjectTransform, calling GetScale and GetRotation on the way.
 * A rotation of 0 means unset and is replaced by a default that depends on Direction.
 */
using UnityEngine;
using FenbeVex.Configs;
using FenbeVex.LocationSystem;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.QuestSystem;
using Newtonsoft.Json;

namespace FenbeVex.QuestEngine.Configs
{
    [System.Serializable]
    public class QuestCharacter
    {
        public int characterIndex;
        public int prevCharacterIndex;

        /// <summary>
        /// These fields are static and not readonly, so changing one affects every instance.
        /// </summary>
        public static float DEFAULT_ROTATION_Y = -30f;
        public static float SCALE_MULT = 1.35f;

        public CharacterConfig character;
        public ClothesConfig[] characterClothes;
        public ColorConfig[] characterColors;

        public string defaultAnimation;
        public float characterPosX;
        public float characterPosY;
        public float characterPosZ;
        public float characterRotationY;
        [JsonIgnore]
        public Transform characterTransform;
        public float characterSize;

        public DirectionEnum Direction;
        public bool startDialog;
        public bool invisible;

        public LocationTransitionConfig LocationTransition;

        public QuestCharacter()
        {
        }

        /// <summary>
        /// Only index, character, position, rotation, transform, size, direction and transition are
        /// copied; clothes, colors, animation, startDialog and invisible keep their defaults on the
        /// copy. The copy shares the same character and transform references.
        /// </summary>
        public QuestCharacter Clone()
        {
            QuestCharacter questCharacter = new QuestCharacter();
            questCharacter.characterIndex = characterIndex;
            questCharacter.prevCharacterIndex = prevCharacterIndex;
            questCharacter.character = character;
            questCharacter.characterPosX = characterPosX;
            questCharacter.characterPosY = characterPosY;
            questCharacter.characterPosZ = characterPosZ;
            questCharacter.characterRotationY = characterRotationY;
            questCharacter.characterTransform = characterTransform;
            questCharacter.characterSize = characterSize;
            questCharacter.Direction = Direction;
            questCharacter.LocationTransition = LocationTransition;

            return questCharacter;
        }

        public float GetRotation(bool inEditor = false)
        {
            float rot = this.characterRotationY;

            // Example: rotation 0 facing Left gives 30. A non-zero rotation is returned unchanged
            // whatever the direction.
            if (rot == 0)
            {
                rot = DEFAULT_ROTATION_Y;
                if(Direction == DirectionEnum.Left)
                {
                    rot *= -1f;
                }
            }
            return rot;
        }

        public Vector3 GetScale()
        {
            Vector3 scale = new Vector3();
            scale = Vector3.one;
            // Example: size 0 gives 1, and size 2.7 gives 1 - 0.27 / 1.35 = 0.8; any size above
            // 13.5 gives a negative scale.
            var sizeValue = 1 - this.characterSize / 10 / SCALE_MULT;

            scale = new Vector3(sizeValue, sizeValue, sizeValue);

            return scale;
        }

        public ObjectTransform GetCharacterTransform()
        {
            Vector3 shift = Vector3.zero;
            // The match is on that exact asset name. That character is lowered by 156 units, other
            // non-object characters by 210, and objects not at all.
            if (character.name == "CharacterData_Julie")
            {
                shift = new Vector3(0, -156, 0);
            }
            else if (!character.isObject)
            {
                shift = new Vector3(0, -210, 0);
            }
            // Example: a stored (100, 50, 0) for a non-object character gives (100, -160, 0).
            var position = new Vector3(this.characterPosX, this.characterPosY, this.characterPosZ) + shift;
            var scale = GetScale();
            // Objects keep the identity rotation; only characters get the Y rotation.
            var rotation = character.isObject ? Quaternion.identity : Quaternion.Euler(0, GetRotation(), 0);

            ObjectTransform transform = new ObjectTransform();
            transform.pos = position;
            transform.rot = rotation;
            transform.scale = scale;
            return transform;
        }

    }
}
