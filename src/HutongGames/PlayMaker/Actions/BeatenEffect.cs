/*
 * Plays the on-hit feedback for the FSM owner: a position shake, a material flash, a spawned hit
 * effect, a floating damage number and, by chance, a speech bubble. OnEnter reads the DamageArgs
 * stored in the FSM object variable "damageArgs", starts the shake and the flash behind
 * per-instance busy flags, passes the damage data to CreateHitEffect, and finishes at once. The
 * shake and flash keep running after the state exits, because their reset timers are bound to the
 * owner. RestoreHpEffect is a separate static helper that shows a healing number over a
 * BattleObject.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using DG.Tweening;
using UniRx;
using PathologicalGames;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class BeatenEffect : FsmStateAction
    {

        [RequiredField]
        public FsmOwnerDefault gameObject;

        [Tooltip("受击特效")]
        public FsmGameObject hitEffect;
        [Tooltip("受击飘字")]
        [ObjectType(typeof(Transform))]
        public FsmGameObject hitText;
        [Tooltip("受击喊话")]
        [ObjectType(typeof(Transform))]
        public FsmGameObject bubble;
        [Tooltip("受击喊话概率")]
        [HasFloatSlider(0f, 1f)]
        public FsmFloat bubbleProp;

        [Tooltip("受击图片闪烁时间")]
        public FsmFloat FlashTime = 0.2f;
        [Tooltip("受击图片闪烁延迟时间")]
        public FsmFloat FlashDelay = 0.1f;

        [Tooltip("受击抖动时间")]
        public FsmFloat shakeTime;
        [Tooltip("受击抖动延迟保护时间")]
        public FsmFloat shakeDelay;
        [Tooltip("受击抖动力度")]
        public FsmVector2 strenth;
        public bool avatarShake = true;

        /// <summary>
        /// Stays set through FlashTime plus FlashDelay; hits in that window skip the flash.
        /// </summary>
        private bool isFlashIng = false;
        /// <summary>
        /// Stays set from the start of a shake until shakeDelay seconds after it completes; hits in
        /// that window do not shake again.
        /// </summary>
        private bool isShaking = false;

        private DOMaterialColor doMaterialColor;
      
        public override void OnEnter()
        {
            var objRef = Fsm.GetFsmObject("damageArgs");
            DamageArgs data = objRef.Value as DamageArgs;


            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            var avatar = go.GetComponent<Avatar>();



            // Buff attacks never shake. With shakeTime 0.3 and shakeDelay 0.2, the flag clears 0.5
            // s after the hit, so a second hit at 0.4 s is ignored and one at 0.6 s shakes again.
            if ((shakeTime != null) && isShaking == false && !Fsm.GetFsmBool("isBuffAttack").Value)
            {
                isShaking = true;

                DG.Tweening.DOTween.useSafeMode = true;
                // With avatarShake on, the Avatar's skel transform is shaken when the owner has an
                // Avatar; otherwise the owner's own transform is shaken.
                var skel = avatarShake ? (avatar != null ? avatar.skel.transform : go.transform) : go.transform;
          

                skel.DOShakePosition(shakeTime.Value, strenth.Value).OnComplete(() =>
                {
                    Observable.Timer(TimeSpan.FromSeconds(shakeDelay.Value)).Subscribe(_ =>
                    {
                        isShaking = false;
                    }).AddTo(Owner);

                });;
            }

            // A hit effect carried in the damage data takes precedence over the action's own
            // hitEffect.
            CreateHitEffect(Owner.transform.position, data.damage, data.point, data.crit, data.hitEffect == null ? hitEffect.Value : data.hitEffect);

            if (FlashTime.Value > 0 && !isFlashIng)
            {
                isFlashIng = true;
                if (doMaterialColor == null)
                {
                    doMaterialColor = Owner.GetComponent<DOMaterialColor>();
                }
                if (doMaterialColor != null)
                {
                    // The component is enabled only for FlashTime seconds. With FlashTime 0.2 and
                    // FlashDelay 0.1, a new flash can start 0.3 s after the previous one.
                    doMaterialColor.enabled = true;
                    doMaterialColor.Flash();

                    Observable.Timer(TimeSpan.FromSeconds(FlashTime.Value)).Subscribe(l =>
                    {
                        doMaterialColor.enabled = false;

                        Observable.Timer(TimeSpan.FromSeconds(FlashDelay.Value)).Subscribe(l1 =>
                        {
                            isFlashIng = false;
                        }).AddTo(Owner);
                    }).AddTo(Owner);
                }
            }

            Finish();
        }

        /// <summary>
        /// Loads the restore text prefab asynchronously from the "battleitem" bundle and attaches
        /// it under the BattleObject, keeping its local placement. It writes hp into the first
        /// child's TextMesh, and DestroyAsset removes the text after 2 seconds. The load is tied to
        /// the BattleObject's lifetime.
        /// </summary>
        public static void RestoreHpEffect(int hp, BattleObject battleObject)
        {
            AssetBundleMgr.LoadAssetBundleAsync("battleitem", "RestoreBloodText").Subscribe(d =>
             {
                 d.transform.SetParent(battleObject.transform, false);
                 TextMesh mesh = d.transform.GetChild(0).GetComponent<TextMesh>();
                 mesh.text = hp.ToString();
                 d.gameObject.GetSafeComponent<DestroyAsset>().Destroy(2f);
             }
             ).AddTo(battleObject);
        }

        /// <summary>
        /// direction is -1 also when the two x values are equal. Example: pos.x 0 and atkPoint.x 2
        /// give 1.
        /// </summary>
        void CreateHitEffect(Vector3 pos, int damage, Vector3 atkPoint, bool crit, GameObject he)
        {
            //特效方向 攻击点在右 为 1 攻击点在左 为 -1
            int direction = atkPoint.x > pos.x ? 1 : -1;

            SpawnPool pool = PoolManager.Pools[GlobalConfig.Key_PrefabPool];

            //特效
            if (he != null)
            {
                SkeletonAnimation skeletonAnimation = Owner.GetComponentInChildren<SkeletonAnimation>();

                if (skeletonAnimation != null)
                {
                    Vector3 recoveryDirectionScale = skeletonAnimation.transform.localScale;
                    Spine.SkeletonData skeldata = skeletonAnimation.Skeleton.Data;
                    //当受击特效为骨骼动画时，默认会出现在怪物的下半身，因此在这加特效标准的偏移量
                    Vector2 sacle = Vector2.Scale(recoveryDirectionScale, new Vector2(skeldata.Width / 100, skeldata.Height / 100));
                    // The effect is raised by half the skeleton's scaled height. Data Height 300
                    // with local Y scale 1 gives a height of 3, so pos.y rises by 1.5.
                    pos.y += (sacle.y * 0.5f);
                }



                // Tries a pooled copy by prefab name first, and falls back to Instantiate under
                // the scene root when the pool returns null.
                GameObject hit = ObjLoadManager.LoadObj(he.name, GlobalConfig.Key_PrefabPool, "releaseobjs", pos, Quaternion.identity, GameUtils.Scene.transform);
                if (hit == null)
                {
                    hit = GameObject.Instantiate(he, pos, Quaternion.identity, GameUtils.Scene.transform);
                }
                if (hit != null)
                {
                    Transform hitTransform = hit.transform;
                    var particles = hitTransform.GetComponentsInChildren<ParticleSystem>();
                    for (int i = 0; i < particles.Length; i++)
                    {
                        // Simulate(0, true, true) restarts each system and its children from time
                        // zero, so a reused pooled effect plays from the start.
                        particles[i].Simulate(0, true, true);
                        particles[i].Play();

                        // The Y 180 flip for hits from the left and the Z 90 rotation are applied
                        // inside the loop, so an effect with no ParticleSystem gets neither.
                        if (Mathf.Approximately(direction, -1))
                        {
                            hitTransform.transform.setRotateY(180);
                        }
                        hitTransform.transform.setRotateZ(90);
                    }
                }
            }

            if (hitText.Value != null)
            {
                //飘字
                GameObject hitTextObj = ObjLoadManager.LoadObj(hitText.Value.name, GlobalConfig.Key_PrefabPool, "releaseobjs", Owner.transform.position, Quaternion.identity, Owner.transform);
                if (hitTextObj != null)
                {
                    Transform damageTransform = hitTextObj.transform;
                    GameObject damageObj = damageTransform.GetChild(0).gameObject;
                 
                    // The DamageMoveMoinster clip gets a random speed between 0.7 and 1.4, so each
                    // number moves at its own pace.
                    Animation anima = hitTextObj.GetComponent<Animation>();
                    //动画播放速度调整
                    anima["DamageMoveMoinster"].speed = UnityEngine.Random.Range(0.7f, 1.4f);
                    anima.Play();
                    TextMesh tm = damageObj.GetComponent<TextMesh>();
                    damageObj.SetActive(true);
                    // A second child, when present, is the crit display and is shown only on crit.
                    // On a crit, its first child's TextMesh receives the number and the normal
                    // text is hidden.
                    if (damageTransform.childCount > 1)
                    {
                        GameObject hitCrit = damageTransform.GetChild(1).gameObject;
                        hitCrit.SetActive(crit);
                        if (crit)
                        {
                            tm = hitCrit.transform.GetChild(0).GetComponent<TextMesh>();


                            damageObj.SetActive(false);

                        }
                    }
                    // Positive damage is shown negated, so 35 becomes -35; zero and negative
                    // values are written unchanged.
                    tm.text = (damage > 0 ? -damage : damage).toString();
                }
            }

            //喊话
            if (bubble.Value != null && UnityEngine.Random.Range(0, 100) < bubbleProp.Value * 100)
            {
                // This block runs when Random.Range(0, 100), which yields 0 to 99, falls below
                // bubbleProp * 100. So 0.3 passes for 30 values, 1 always passes and 0 never does.
                Transform bubbleTransform = bubble.Value.transform.GetChild(0);

                // Both the bubble root and its first child take direction as X scale.
                bubble.Value.transform.setScaleX(direction);
                bubbleTransform.transform.setScaleX(direction);

                bubbleTransform.GetComponent<AlterableSprite>().RandomIndex();
                bubbleTransform.GetComponent<Animation>().Play();
            }
        }

    }
}
