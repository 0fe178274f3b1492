/*
 * Builds a skinned character model at runtime, dresses it and controls how it is drawn and moved.
 * Awake injects dependencies and calls UpdateModel, which instantiates characterModel, collects
 * its body renderers, sets up the animator and builds the blend-shape name map; clothing, colour
 * and bone lookups all read that state, so they need UpdateModel to have run first. Clothes are
 * loaded through the resource manager, parented under wornClothesPlaceholder and bound to the
 * body's bones by name. clothesMap and blendShapes record what is worn, so SetClothes can diff it
 * against a target set. Sorting, layer and alpha settings go to both body and clothes renderers,
 * and movement is handed to DialogVisualUtility.
 */
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Game.Characters
{
    public class CharacterView : View, ICharacterView
    {
        /// <summary>
        /// Duration in seconds, used both for the fades in MoveCharacter and for the clothing fade
        /// in DestroyClothesWithFade.
        /// </summary>
        public const float FadeTime = 1f;
        /// <summary>
        /// Horizontal threshold for MoveCharacter: a larger jump in x is hidden by fading out and
        /// back in, and a smaller one is placed directly.
        /// </summary>
        private const int DIFFX_DISTANCE = 30;

        [SerializeField]
        [Header("Layout")]
        private GameObject characterModel = null;
        [SerializeField]
        private RuntimeAnimatorController animatorController = null;
        [SerializeField]
        private Transform wornClothesPlaceholder = null;
        [SerializeField]
        private Transform modelPlaceholder = null;
        [SerializeField]
        private GameObject[] attachedClothes = null;

        [SerializeField]
        [Header("Adjustments")]
        private int layer = 0;
        [SerializeField]
        private Vector3 modelRotation = default;

        [Inject]
        private IResourceManager resourceManager = null;
        [Inject]
        private ILogger logger = null;
        [Inject]
        private DialogVisualUtility dialogVisualUtility;

        [NonSerialized]
        private Animator animator;
        /// <summary>
        /// Body renderers of the current model instance, filled by UpdateModel; stays null when
        /// modelPlaceholder is unset, and SetAlphaColor then does nothing.
        /// </summary>
        [NonSerialized]
        private SkinnedMeshRenderer[] meshRenderers;
        /// <summary>
        /// One entry per config whose GameObject was loaded; the key's presence makes a second
        /// AddClothes call for the same config return at once.
        /// </summary>
        [NonSerialized]
        private Dictionary<ClothesConfig, ClothesMapItem> clothesMap = new Dictionary<ClothesConfig, ClothesMapItem>();
        /// <summary>
        /// Configs that carried blend-shape weights; SetClothes counts them as worn, so a config
        /// with only blend shapes and no GameObject can still be removed.
        /// </summary>
        [NonSerialized]
        private HashSet<ClothesConfig> blendShapes = new HashSet<ClothesConfig>();

        /// <summary>
        /// Cache built on the first GetBoneByName call from the body renderer with the most bones,
        /// then reused for every later clothing item.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, Transform> bonesMap;
        /// <summary>
        /// Blend-shape name to index, built by GetBlendShapesMap; AddClothes uses it only to check
        /// that a name exists somewhere on the body.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, int> blendShapeNameMap;

        /// <summary>
        /// Last added item whose slots include HairOrHat; SetHairColor recolours it and uses
        /// hairConfig.CustomTexture as a texture path prefix.
        /// </summary>
        [NonSerialized]
        private GameObject hairGameObject;
        [NonSerialized]
        private ClothesConfig hairConfig;

        /// <summary>
        /// Substring looked for in material names by AddColor; subcategories missing here (other
        /// than Hair) make AddColor do nothing.
        /// </summary>
        private readonly Dictionary<ClothesSubcategory, string> SubcategoryToMaterialName = new Dictionary<ClothesSubcategory, string>
        {
            { ClothesSubcategory.Face, "Skin" },
            { ClothesSubcategory.Makeup, "MakeUp" },
            { ClothesSubcategory.Lips, "Lips" },
        };

        [NonSerialized]
        private string sortingLayer;
        [NonSerialized]
        private int sortingOrder;
        /// <summary>
        /// Stays false until SortingLayer or SortingOrder is assigned; while false, the
        /// UpdateSortingLayer overloads leave renderers as they are.
        /// </summary>
        [NonSerialized]
        private bool overrideSortingOrder;
        /// <summary>
        /// Last alpha passed to SetAlphaColor, written only when at least one material was visited;
        /// MoveCharacter reads it to decide whether to fade in.
        /// </summary>
        [NonSerialized]
        private float alpha = 1f;

        public Transform MyTransform => transform;

        public float Alpha => alpha;

        public string CharacterId { get; set; }

        public GameObject CharacterModel => characterModel;

        public RuntimeAnimatorController AnimatorController => animatorController;

        public string SortingLayer
        {
            get => sortingLayer;
            // Assigning either sorting value turns on the override and at once reapplies both
            // values to all renderers.
            set
            {
                sortingLayer = value;
                overrideSortingOrder = true;
                UpdateSortingLayer();
            }
        }

        public int SortingOrder
        {
            get => sortingOrder;
            set
            {
                sortingOrder = value;
                overrideSortingOrder = true;
                UpdateSortingLayer();
            }
        }

        public int Layer
        {
            get => layer;
            // Equal values return early, so re-assigning the current layer does not walk the
            // renderers.
            set
            {
                if (layer == value)
                {
                    return;
                }

                layer = value;
                UpdateLayer();
            }
        }

        /// <summary>
        /// The animator is fetched after UpdateModel so that it comes from the newly instantiated
        /// model rather than from an earlier one.
        /// </summary>
        public void Awake()
        {
            this.InjectMono();
            UpdateModel();
            animator = GetComponentInChildren<Animator>();
        }

        public override void UpdateWidgets()
        {
        }

        /// <summary>
        /// Rebuilds the model so edits to the serialized fields show up in the editor.
        /// </summary>
        public override void EditorUpdateWidgets()
        {
            UpdateModel();
        }

        /// <summary>
        /// Hair colours go to SetHairColor; other subcategories set the loaded texture as _MainTex
        /// on every body or clothes material whose name contains the mapped substring, e.g. Makeup
        /// matches materials whose names contain "MakeUp". An empty path, an unmapped subcategory
        /// or a texture that fails to load leaves the materials unchanged.
        /// </summary>
        public void AddColor(ColorConfig colorConfig)
        {
            if (string.IsNullOrEmpty(colorConfig.TexturePath))
            {
                return;
            }

            if (colorConfig.Subcategory == ClothesSubcategory.Hair)
            {
                SetHairColor(colorConfig);
                return;
            }

            if (!SubcategoryToMaterialName.TryGetValue(colorConfig.Subcategory, out var materialName))
            {
                return;
            }

            var skinTexture = resourceManager.Load<Texture>(colorConfig.TexturePath);
            if (skinTexture == null)
            {
                return;
            }

            foreach (var meshRenderer in allMeshRendrers)
            {
                foreach (var material in meshRenderer.materials)
                {
                    if (!material.name.Contains(materialName))
                    {
                        continue;
                    }

                    material.SetTexture("_MainTex", skinTexture);
                }
            }
        }

        /// <summary>
        /// A config already in clothesMap returns before anything else, blend shapes included.
        /// Otherwise the prefab is loaded and instantiated, recorded, tracked as hair when
        /// relevant, optionally retextured, parented and bound to the body's bones, and given its
        /// sorting order. Blend-shape weights are applied even when the config names no GameObject.
        /// </summary>
        public void AddClothes(ClothesConfig config)
        {
            if (clothesMap.ContainsKey(config))
            {
                return;
            }

            if (!string.IsNullOrEmpty(config.GameObjectName))
            {
                var clothesGameObject = resourceManager.Load<GameObject>(config.GameObjectName);
                if (clothesGameObject == null)
                {
                    logger.LogFormat(LogType.Exception, "Can't create clothes with name {0}", config.GameObjectName);
                    return;
                }

                var clothes = Instantiate(clothesGameObject);
                var renderer = clothes.GetComponentInChildren<SkinnedMeshRenderer>();
                clothesMap.Add(config, new ClothesMapItem { gameObject = clothes, renderer = renderer });

                // Any overlap with the HairOrHat bits counts, so an item that fills several slots
                // is still taken as the hair.
                if ((config.Slots & ClothesSlot.HairOrHat) > ClothesSlot.None)
                {
                    hairGameObject = clothes;
                    hairConfig = config;
                }

                // Hair and hat items skip CustomTexture here because SetHairColor builds their
                // colour texture paths from it.
                if (!string.IsNullOrEmpty(config.CustomTexture) && (config.Slots & ClothesSlot.HairOrHat) == ClothesSlot.None)
                {
                    var customTexture = resourceManager.Load<Texture>(config.CustomTexture);
                    if (customTexture != null)
                    {
                        foreach (var material in renderer.materials)
                        {
                            material.SetTexture("_MainTex", customTexture);
                        }
                    }
                }

                // Default layer name; UpdateSortingLayer below replaces it only when a sorting
                // override has been set.
                renderer.sortingLayerName = "Characters";

                AddClothes(clothes);
                UpdateSortingLayer(renderer, config.sortingOrder);
            }

            if (config.BlendShapesWeight != null)
            {
                blendShapes.Add(config);

                // Each weight is applied to every body mesh that declares the name, at that mesh's
                // own index; meshes without it are skipped.
                foreach (var blendShape in config.BlendShapesWeight)
                {
                    // The index is looked up by name on each mesh, since body meshes may list
                    // their blend shapes differently.
                    if (blendShapeNameMap.TryGetValue(blendShape.name, out var index))
                    {
                        foreach (var render in meshRenderers)
                        {
                            var meshIndex = render.sharedMesh.GetBlendShapeIndex(blendShape.name);
                            if (meshIndex < 0)
                            {
                                continue;
                            }

                            render.SetBlendShapeWeight(meshIndex, (float)blendShape.weight);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// blendShapes is cleared first so that a config with blend shapes only, which has no
        /// clothesMap entry, still leaves the worn set. immediate wins over fade, and because it
        /// defaults to true, fade has an effect only when immediate is false.
        /// </summary>
        public void RemoveClothes(ClothesConfig clothesConfig, bool immediate = true, bool fade = false)
        {
            blendShapes.Remove(clothesConfig);

            if (!clothesMap.TryGetValue(clothesConfig, out var clothesMapItem))
            {
                return;
            }

            clothesMap.Remove(clothesConfig);

            if (immediate)
            {
                DestroyImmediate(clothesMapItem.gameObject);
            }
            else if (fade)
            {
                StartCoroutine(DestroyClothesWithFade(clothesMapItem.gameObject));
            }
            else
            {
                Destroy(clothesMapItem.gameObject);
            }

            // Clearing the hair reference makes SetHairColor return early rather than act on the
            // removed object.
            if (clothesConfig == hairConfig)
            {
                hairGameObject = null;
                hairConfig = null;
            }
        }

        /// <summary>
        /// Both collections are replaced rather than cleared, and the children of
        /// wornClothesPlaceholder are handed to RemoveChildren.
        /// </summary>
        public void RemoveAllClothes()
        {
            hairGameObject = null;
            hairConfig = null;
            clothesMap = new Dictionary<ClothesConfig, ClothesMapItem>();
            blendShapes = new HashSet<ClothesConfig>();
            if (wornClothesPlaceholder != null)
            {
                wornClothesPlaceholder.RemoveChildren();
            }
        }

        /// <summary>
        /// Without autoStart, the view fades in if it is partly transparent and is placed at once.
        /// With autoStart, it is activated and the x distance decides: at x 100 with target x 140
        /// the distance is 40, above 30, so it fades out, waits FadeTime, moves and fades back in;
        /// with target x 120 the distance is 20, so it is placed directly.
        /// </summary>
        public IEnumerator MoveCharacter(FenbeVex.QuestEngine.Configs.QuestCharacter questCharacter, Transform parent, bool autoStart)
        {
            var time = CharacterView.FadeTime;
            if (!autoStart)
            {
                if (Alpha < 1f)
                    dialogVisualUtility.FadeCharacterView(0f, 1f, time, this);

                SetCharacterPosition(this.gameObject, parent, questCharacter);
            }
            else
            {
                float distance = Mathf.Abs(this.gameObject.transform.position.x - questCharacter.characterPosX);
                this.Active = true;

                if (distance > CharacterView.DIFFX_DISTANCE)
                {
                    dialogVisualUtility.FadeCharacterView(1f, 0f, time, this);
                    // The wait covers the fade-out, so the jump to the new position happens while
                    // the character is hidden.
                    yield return new WaitForSeconds(time);

                    SetCharacterPosition(this.gameObject, parent, questCharacter);

                    // Bring it back:
                    dialogVisualUtility.FadeCharacterView(0f, 1f, time, this);
                }
                else
                {
                    if (Alpha < 1f)
                        dialogVisualUtility.FadeCharacterView(0f, 1f, time, this);

                    SetCharacterPosition(this.gameObject, parent, questCharacter);
                }
            }
        }

        /// <summary>
        /// Packs the quest character's position, its Y-axis rotation from GetRotation(false) and
        /// its scale into an MZTransform, then hands it to dialogVisualUtility together with the
        /// invisible flag.
        /// </summary>
        private void SetCharacterPosition(GameObject characterGameObject, Transform parent, FenbeVex.QuestEngine.Configs.QuestCharacter questCharacter)
        {
            MZTransform mZTransform = new MZTransform();
            mZTransform.position = new Vector3(questCharacter.characterPosX, questCharacter.characterPosY, questCharacter.characterPosZ);
            mZTransform.rotation = Quaternion.Euler(0f, questCharacter.GetRotation(false), 0f);
            mZTransform.scale = questCharacter.GetScale();

            dialogVisualUtility.SetCharacterTransform(characterGameObject, parent, questCharacter.character, mZTransform, questCharacter.invisible);
        }

        /// <summary>
        /// The worn set is the union of clothesMap keys and blendShapes; only the difference from
        /// the target is changed. Wearing {A, B} with a target of {B, C} adds C and then destroys A
        /// at once, while B is left untouched. Duplicates in targetClothes collapse in the HashSet.
        /// </summary>
        public void SetClothes(IEnumerable<ClothesConfig> targetClothes)
        {
            var currentClothes = new HashSet<ClothesConfig>(clothesMap.Keys);
            var newClothes = new HashSet<ClothesConfig>(targetClothes);

            currentClothes.UnionWith(blendShapes);

            foreach (var clothes in newClothes.Except(currentClothes))
            {
                AddClothes(clothes);
            }

            foreach (var clothes in currentClothes.Except(newClothes))
            {
                RemoveClothes(clothes, true);
            }
        }

        /// <summary>
        /// Looks for an animator parameter whose name contains triggerName as a substring and fires
        /// it by hash; without a match nothing happens.
        /// </summary>
        public void PlayAnimation(string triggerName)
        {
            var parameters = animator.parameters;
            var parameter = parameters.Find(x => x.name.Contains(triggerName));

            if (parameter == null)
            {
                return;
            }

            animator.SetTrigger(parameter.nameHash);
        }

        /// <summary>
        /// Sets the alpha on the colour of every body and clothes material and turns renderer
        /// GameObjects on or off to match. Any exception is caught and logged as a warning, so a
        /// failure partway can leave some renderers changed and others not.
        /// </summary>
        public void SetAlphaColor(float a)
        {
            try
            {
                if (gameObject == null || meshRenderers == null)
                {
                    return;
                }

                var renderers = meshRenderers.ToList();
                if (clothesMap != null && clothesMap.Values != null)
                {
                    renderers.AddRange(clothesMap.Values.Select(x => x.renderer));
                }

                // Single.Epsilon is the smallest positive float, so only zero or a negative alpha
                // hides the objects.
                var visible = a > Single.Epsilon;

                wornClothesPlaceholder.gameObject.SetActive(visible);

                renderers.ForEach(renderer =>
                {
                    if (renderer == null)
                    {
                        return;
                    }

                    renderer.gameObject.SetActive(visible);
                    if (renderer.materials == null)
                    {
                        return;
                    }

                    renderer.materials.ForEach(material =>
                    {
                        if (material == null)
                        {
                            return;
                        }

                        Color newColor = material.color;
                        alpha = a;
                        newColor.a = a;
                        material.color = newColor;
                    });
                });
            }
            catch (Exception e)
            {
                logger.LogWarning("Error in CharacterView.SetAlphaColor: " + e.Message, null);
            }
        }

        /// <summary>
        /// Parents the instance under wornClothesPlaceholder, then replaces each bone of its
        /// renderer with the body bone of the same name, so the clothing follows the body's
        /// skeleton. A name not found on the body becomes null. An instance without a
        /// SkinnedMeshRenderer is parented and left otherwise unchanged.
        /// </summary>
        private void AddClothes(GameObject clothes)
        {
            clothes.transform.SetParent(wornClothesPlaceholder);
            var skinnedMeshRenderer = clothes.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer == null)
                return;
            skinnedMeshRenderer.updateWhenOffscreen = true;
            skinnedMeshRenderer.gameObject.layer = layer;

            //configurar todos los bones para que le pongan los bones de esta instancia
            var bones = skinnedMeshRenderer.bones;

            var boneCount = bones.Length;
            var newBones = new Transform[boneCount];

            for (var i = 0; i < boneCount; i++)
            {
                newBones[i] = GetBoneByName(bones[i].name);
            }

            skinnedMeshRenderer.bones = newBones;
        }

        /// <summary>
        /// Builds a new list on each call, with the body renderers first and then one renderer per
        /// clothesMap entry.
        /// </summary>
        private IList<SkinnedMeshRenderer> allMeshRendrers
        {
            get
            {
                var result = new List<SkinnedMeshRenderer>(meshRenderers);
                result.AddRange(clothesMap.Values.Select(x => x.renderer));

                return result;
            }
        }

        /// <summary>
        /// Without modelPlaceholder, the existing child SkinnedMeshRenderer is only set to update
        /// off screen. Otherwise the placeholder is emptied and a new model instance is created at
        /// local coordinates, linked back to this view through CharacterAnimationEvents, and given
        /// layer, sorting, controller and culling settings.
        /// </summary>
        private void UpdateModel()
        {
            if (modelPlaceholder == null)
            {
                var renderer = GetComponentInChildren<SkinnedMeshRenderer>();
                renderer.updateWhenOffscreen = true;
                return;
            }

            modelPlaceholder.RemoveChildrenImmediate();

            var model = Instantiate(characterModel, modelPlaceholder, false);
            model.transform.localRotation = Quaternion.Euler(modelRotation);
            var animationEvents = model.AddComponent<CharacterAnimationEvents>();
            animationEvents.CharacterView = this;

            meshRenderers = modelPlaceholder.GetComponentsInChildren<SkinnedMeshRenderer>();

            var newAnimator = modelPlaceholder.GetComponentInChildren<Animator>();
            foreach (var meshRenderer in meshRenderers)
            {
                UpdateSortingLayer(meshRenderer, sortingOrder);

                meshRenderer.gameObject.layer = layer;
                meshRenderer.updateWhenOffscreen = true;
            }
            newAnimator.runtimeAnimatorController = animatorController;
            // AlwaysAnimate keeps the animator running while the model is off screen, which
            // matches the renderers' updateWhenOffscreen setting.
            newAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            blendShapeNameMap = GetBlendShapesMap();
        }

        /// <summary>
        /// Maps each blend-shape name to its index within the mesh that declares it. Names must be
        /// unique across the body meshes, since Dictionary.Add throws ArgumentException on a
        /// repeated key.
        /// </summary>
        private Dictionary<string, int> GetBlendShapesMap()
        {
            var result = new Dictionary<string, int>();
            foreach (var meshRender in meshRenderers)
            {
                var mesh = meshRender.sharedMesh;
                var count = mesh.blendShapeCount;
                for (var i = 0; i < count; i++)
                {
                    var name = mesh.GetBlendShapeName(i);
                    result.Add(name, i);
                }
            }

            return result;
        }

        /// <summary>
        /// On first use it keeps the map from the renderer with the most bones: with renderers of
        /// 50, 80 and 60 bones, it builds from 50, rebuilds from 80 because 50 is not greater, and
        /// skips 60 because 80 is. A name that is not in the map returns null.
        /// </summary>
        private Transform GetBoneByName(string name)
        {
            if (bonesMap == null)
            {
                foreach (var meshRenderer in meshRenderers)
                {
                    if (bonesMap != null && bonesMap.Count > meshRenderer.bones.Length)
                    {
                        continue;
                    }

                    bonesMap = CreateBonesMap(meshRenderer.bones);
                }
            }

            bonesMap.TryGetValue(name, out var transform);

            return transform;
        }

        /// <summary>
        /// Bone names must be unique within the array, because Add throws on a repeated key.
        /// </summary>
        private static Dictionary<string, Transform> CreateBonesMap(Transform[] allBones)
        {
            var bonesMap = new Dictionary<string, Transform>();
            var count = allBones.Length;
            for (var i = 0; i < count; i++)
            {
                var bone = allBones[i];
                bonesMap.Add(bone.name, bone);
            }
            return bonesMap;
        }

        /// <summary>
        /// The path joins the hair config's CustomTexture, an underscore and the colour's
        /// TexturePath, e.g. "HairA" and "Red" give "HairA_Red". The texture goes to all hair
        /// materials and to body materials whose names contain "Eyebrows", so the eyebrows match
        /// the hair.
        /// </summary>
        private void SetHairColor(ColorConfig colorConfig)
        {
            if (hairGameObject == null)
            {
                return;
            }

            var texturePath = hairConfig.CustomTexture + "_" + colorConfig.TexturePath;

            var hairRenderer = hairGameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            var hairTexture = resourceManager.Load<Texture>(texturePath);

            if (hairTexture != null)
            {
                foreach (var material in hairRenderer.materials)
                {
                    material.SetTexture("_MainTex", hairTexture);
                }

                foreach (var renderer in meshRenderers)
                {
                    foreach (var material in renderer.materials)
                    {
                        if (material.name.Contains("Eyebrows"))
                            material.SetTexture("_MainTex", hairTexture);
                    }
                }
            }
        }

        /// <summary>
        /// Every child renderer first gets the view's order, then each clothes entry is reapplied
        /// with its config order; doing it in this order lets a clothing item's own order win.
        /// </summary>
        private void UpdateSortingLayer()
        {
            var renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var renderer in renderers)
            {
                UpdateSortingLayer(renderer, sortingOrder);
            }

            foreach (var pair in clothesMap)
            {
                UpdateSortingLayer(pair.Value.renderer, pair.Key.sortingOrder);
            }
        }

        /// <summary>
        /// A config order of 0 means the item takes the view's order: with a view order of 5,
        /// config 0 gives 5 and config 7 gives 7.
        /// </summary>
        private void UpdateSortingLayer(SkinnedMeshRenderer renderer, int configSortingOrder)
        {
            if (!overrideSortingOrder)
            {
                return;
            }

            renderer.sortingLayerName = sortingLayer;
            renderer.sortingOrder = configSortingOrder == 0 ? sortingOrder : configSortingOrder;
        }

        private void UpdateLayer()
        {
            foreach (var renderer in allMeshRendrers)
            {
                renderer.gameObject.layer = layer;
            }
        }

        /// <summary>
        /// Fades the alpha of "_Color" linearly from 1 to 0 over FadeTime, measured with
        /// timeSinceLevelLoad, then destroys the object. For example, 0.25 s into the fade the
        /// alpha is 0.75. The base colour is white, so any earlier tint is replaced.
        /// </summary>
        private IEnumerator DestroyClothesWithFade(GameObject clothesGameObject)
        {
            var startTime = Time.timeSinceLevelLoad;
            var endTime = startTime + FadeTime;

            var meshRenderer = clothesGameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            var color = Color.white;

            var colorVariableId = Shader.PropertyToID("_Color");

            while (endTime > Time.timeSinceLevelLoad)
            {
                var timePassed = (Time.timeSinceLevelLoad - startTime) / FadeTime;
                var alpha = Mathf.Lerp(1, 0, timePassed);
                color.a = alpha;
                foreach (var material in meshRenderer.materials)
                {
                    material.SetColor(colorVariableId, color);
                }

                yield return null;
            }

            Destroy(clothesGameObject);
        }

        /// <summary>
        /// Holds a clothing instance and the first SkinnedMeshRenderer found under it, which is
        /// null when it has none.
        /// </summary>
        private class ClothesMapItem
        {
            public GameObject gameObject;
            public SkinnedMeshRenderer renderer;
        }
    }

}
