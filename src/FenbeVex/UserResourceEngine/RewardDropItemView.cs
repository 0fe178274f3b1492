/*
 * Animates a reward item dropped into the scene. The item is launched with a random impulse and
 * kept inside a horizontal band around the camera during physics updates. It is hidden either by a
 * delayed coroutine or by a click. Hiding plays an explosion with floating "+ amount" text at the
 * item, and a second one at the flyTo target when that is set, then adds the reward once. A click
 * also subtracts the click reduction time from the player's last empty energy time.
 */
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using FenbeVex.Utilities.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.UserResourceEngine
{
    public class RewardDropItemView : AbstractRewardDropItemView
    {
        [SerializeField] private Rigidbody2D rigidBody;

        /// <summary>
        /// Ranges for the random horizontal and vertical impulses that FixedUpdate applies when the
        /// item reaches the edge of the camera band.
        /// </summary>
        [SerializeField] private Vector2 cameraForceH = new Vector2(50, 90);
        [SerializeField] private Vector2 cameraForceV = new Vector2(40, 70);

        [SerializeField] private GameObject flyingTextPrefab;
        [SerializeField] private GameObject explostionPrefab;
        [SerializeField] private GameObject explostionClickPrefab;
        [SerializeField] private GameObject explostionHeaderPrefab;
        /// <summary>
        /// explodeTime is how long the floating text animates before it and the explosion are
        /// destroyed; flyUpHeight is how far the text travels vertically.
        /// </summary>
        [SerializeField] private float explodeTime = 2f;
        [SerializeField] private float flyUpHeight = 50;


        [Inject]
        private UserDataModel user;

        [Inject]
        private ICommandExecutor commandExecutor;

        [Inject]
        private ITween tween;

        public override void Init()
        {
            // Turning the object off and on again makes Unity run OnDisable and OnEnable on its
            // components.
            base.Init();
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        public bool Kinematic
        {
            set
            {
                if (rigidBody != null)
                {
                    rigidBody.isKinematic = value;
                }
            }
        }


        public override void StartFly()
        { 
            
            base.StartFly();
            // The body is held kinematic until StartFalling releases it; with no config, the item
            // stays kinematic and no delayed hide is scheduled.
            rigidBody.isKinematic = true;
            StartFalling();
        }

        private void StartFalling()
        {
            if (config != null)
            {
                // The random floats are truncated to ints, so a draw of 33.7 gives an impulse of
                // 33.
                var xf = (int)Random.Range(xForce.x, xForce.y);
                var yf = (int)Random.Range(yForce.x, yForce.y);

                Kinematic = false;
                rigidBody.AddForce(new Vector2(xf, yf), ForceMode2D.Impulse);

                hideDelayedCoroutine =  CoroutineExecutor.StartCoroutine(StartHideDelayed());
                    
            }
        }

        private IEnumerator Explode(GameObject prefab, Transform parent, Vector3 position, Vector3 flyingTextOffset)
        {
            if (config != null)
            {
                var go = GameObject.Instantiate(prefab, position, Quaternion.identity, parent);
                var particle = go.GetComponent<ParticleSystem>();

                particle.Play();

            
                position += flyingTextOffset;
                GameObject flyingText = null;

                flyingText = GameObject.Instantiate(flyingTextPrefab, position, Quaternion.identity, parent);

                var resText = flyingText.GetComponentInChildren<StandardText>();
                resText.color = config.textColor;
                resText.text = "+ " + amount.ToString();

                var startResTextY = resText.transform.position.y;

                // For a tween value x, the text sits x * flyUpHeight below its starting height
                // with alpha x. With flyUpHeight 50 and a start of 100, x = 1 places it at 50
                // fully opaque, and x = 0 places it at 100 invisible. The null checks cover the
                // text being destroyed while the tween is still running.
                tween.Move(1, 0, explodeTime, TweenType.linear, (x) => {
                    if (flyingText != null && flyingText.transform != null)
                    {
                        Vector3 pos = flyingText.transform.position;
                        pos.y = startResTextY - x * flyUpHeight;
                        flyingText.transform.position = pos;

                        var color = resText.color;
                        color.a = x;

                        resText.color = color;

                    }
                });

                yield return new WaitForSeconds(explodeTime);

                GameObject.Destroy(flyingText);
                GameObject.Destroy(go);
            }
        }

        public override void HandleClick()
        {
            Kinematic = true;
            StartHide(true);
            

            // With lastEmptyEnergyAt 1000 and a reduction of 30, the command receives 970; this
            // runs after StartHide has already been given its chance to add the reward.
            var timeDifference = user.lastEmptyEnergyAt - gameConfig.dropItemClickReductionTime;

            commandExecutor.Execute(new ChangePlayerLastEmptyEnergyAtCommand(timeDifference));
        } 

        protected override void StartHide(bool clicked = false)
        {
            // isHidden makes this body run once, so later calls add no second reward or explosion.
            if (!isHidden)
            {
                base.StartHide();
                isHidden = true;
                Kinematic = true;
                // The explosions and the reward only happen while the object is active; an
                // inactive item is marked hidden without a reward.
                if (gameObject != null && gameObject.activeSelf)
                {
                    if (clicked)
                    {
                        StartExplode(explostionClickPrefab);
                    }
                    else
                    {
                        StartExplode(explostionPrefab);
                    }

                    // flyTo is tested as a Unity object, so an unassigned or destroyed target
                    // skips the header explosion.
                    if (flyTo)
                    {
                        CoroutineExecutor.StartCoroutine(Explode(explostionHeaderPrefab,

                            flyTo.transform, flyTo.transform.position, gameConfig.dropItemHeaderTextOffset));
                    }

                    AddReward();
                }
            }
        }
        
        private void StartExplode(GameObject go)
        {
            if (go)
            {
                CoroutineExecutor.StartCoroutine(Explode(go, gameObject.transform.parent,
                    gameObject.transform.position, gameConfig.dropItemTextOffset));
            }
        }
        
        private void FixedUpdate()
        {
            if (cam == null)
            {
                return;
            }

            // The item must have a RectTransform, because its sizeDelta width sets the inward
            // margin of the band.
            var rt = transform as RectTransform;
            
            var itemPos = transform.position;
            // maxPos is the band's left limit and minPos its right, each pulled inward by the
            // item's width. Camera x 0, cameraMaxOffset 500 and width 100 give -400 and 400. An
            // item at -450 is snapped to -400 and pushed right by 50 to 90; one at 450 is snapped
            // to 400 and pushed left by the same amount.
            var maxPos = cam.transform.position.x - cameraMaxOffset + rt.sizeDelta.x;
            var minPos = cam.transform.position.x + cameraMaxOffset - rt.sizeDelta.x;

            if (itemPos.x < maxPos)
            {
                var xf = (int)Random.Range(cameraForceH.x, cameraForceH.y);

                transform.position = new Vector3(maxPos, itemPos.y, itemPos.z);
                rigidBody.AddForce(new Vector2(xf, GetCameraYForce(itemPos)), ForceMode2D.Impulse);
            }
            else if (itemPos.x > minPos)
            {
                var xf = (int)Random.Range(-cameraForceH.y, -cameraForceH.x);

                transform.position = new Vector3(minPos, itemPos.y, itemPos.z);
                rigidBody.AddForce(new Vector2(xf, GetCameraYForce(itemPos)), ForceMode2D.Impulse);
            }
        }
        
        private float GetCameraYForce(Vector3 pos)
        {
            int yf = 0;
            // Adds an upward push only when the item is below dropItemMinHeight, truncated to an
            // int; otherwise the result is 0.
            if (pos.y < dropItemMinHeight)
            {
                yf = (int)Random.Range(cameraForceV.x, cameraForceV.y);
            }

            return yf;
        }

    }
}
