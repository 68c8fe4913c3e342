/*
 * Keeps one loaded visual effect under parent for each active buff on the owner's BattleBuff.
 * OnEnter hands Timer.Instance a callback that fetches the BattleBuff and ends the action when
 * there is none; until that callback runs, OnUpdate does nothing. Each update first removes
 * effects whose buff id is gone, then starts async asset-bundle loads for buffs with no entry yet,
 * scaling, parenting and sorting the object when it arrives. OnExit cancels pending loads through
 * the shared disposable.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UniRx;
using System;

[ActionCategory("MyAction")]
public class RefreshEffectBuff : FsmStateAction
{
    
    /// <summary>
    /// Null until the timer callback runs; OnUpdate skips work while null.
    /// </summary>
    private BattleBuff battleBuff;
    

    public FsmGameObject parent;


    /// <summary>
    /// Tracks one buff's effect: id is the buff id parsed as int, load is the pending async load
    /// and go arrives when the load completes.
    /// </summary>
    class EffectBuff
    {
        public int id;
        public GameObject go;
        public IDisposable load;

        /// <summary>
        /// Cancels a pending load and destroys the spawned object; either may still be null.
        /// </summary>
        public void RemoveEffect()
        {
            if (load != null) load.Dispose();
            if (go != null) UnityEngine.Object.Destroy(go);
        }
    }


    List<EffectBuff> effects = new List<EffectBuff>();

    /// <summary>
    /// Clear disposes the pending loads but leaves the container usable for later entries.
    /// </summary>
    CompositeDisposable disposable = new CompositeDisposable();

    public override void OnEnter()
    {
        Timer.Instance.Add(1f, 1, () =>
        {
            battleBuff = Owner.gameObject.GetComponent<BattleBuff>();

            if (battleBuff == null)
            {
                Finish();
            }
        });
    }


    public override void OnExit()
    {
        base.OnExit();

        if (null != disposable) disposable.Clear();
        // Loads cut short here start again on the next entry.
        effects.RemoveAll(effect => effect.go == null);
    }


    public override void OnUpdate()
    {
        if (battleBuff == null)
        {
            return;
        }


        // Walks backwards so removing an entry does not skip the next one.
        for (int i = effects.Count - 1; i >= 0; i--)
        {
            EffectBuff effect = effects[i];
            // Buff ids are parsed as int on every comparison, so a non-numeric id throws.
            var logic = battleBuff.Buffs.Find((IBuffLogic buff) => {
                return int.Parse(buff.GetBuffData().id) == effect.id;
            });
            if (logic == null)
            {
                //buff失效
                effect.RemoveEffect();
                effects.Remove(effect);
            }
        }

        for (int i = 0; i < battleBuff.Buffs.Count; i++)
        {
            BaseBuffData data = battleBuff.Buffs[i].GetBuffData();
            EffectBuff effect = effects.Find(delegate (EffectBuff buff)
            {
                return buff.id == int.Parse(data.id);
            });
            if (effect == null)
            {
                // An effect name of "-1" means no effect; no entry is made, so this check repeats
                // each frame.
                if (string.Compare(data.Data.effectName, "-1", StringComparison.Ordinal) == 0) continue;

                effect = new EffectBuff();
                effect.id = int.Parse(data.id);

                // The entry is added to the list right away, before loading ends, so later frames
                // and duplicate ids do not start a second load.
                effect.load = AssetBundleMgr.LoadAssetBundleAsync("buffs", data.Data.effectName)
                    .Subscribe(o =>
                    {
                        effect.go = o;
                        // Every effect is first scaled uniformly by zoom.
                        effect.go.transform.localScale = Vector3.one * data.Data.zoom;


                        // Zoom above 10 adds particle scaling weighted by the parent's polygon
                        // area: zoom 12 with area 15 gives factor 1+15/15=2 and scale (12-10)*2=4;
                        // no collider gives factor 1.1, and areas of 30 or more are used
                        // unchanged.
                        if(data.Data.zoom > 10)
                        {
                            float areaFactor = 1;
                            PolygonCollider2D coll = parent.Value.transform.GetComponentInChildren<PolygonCollider2D>();
                            if (coll)
                            {
                                var p = coll.points;
                                areaFactor = GameUtils.ComputePolygonArea(new List<Vector2>(p));
                            }

                            if (areaFactor < 10)
                            {
                                areaFactor = 1 + areaFactor / 10;
                            }
                            else if (areaFactor < 20)
                            {
                                areaFactor = 1 + areaFactor / 15;
                            }
                            else if (areaFactor < 30)
                            {
                                areaFactor = 1 + areaFactor / 20;
                            }

                            float zoomResult = (data.Data.zoom - 10) * areaFactor;

                            GameUtils.ScaleParticleSystem(effect.go, zoomResult);
                        }
                 

                        // Parenting with worldPositionStays false keeps the local scale, and the
                        // offset is then applied in the parent's space.
                        effect.go.transform.SetParent(parent.Value.transform, false);
                        effect.go.transform.localPosition = data.Data.effectOffsetPos;

                        var ren = effect.go.GetComponent<Renderer>();
                        if (ren != null)
                        {
                            // Sorting order is set only when the root object has a Renderer.
                            ren.sortingOrder = data.Data.layer;
                        }
                    })
                    .AddTo(disposable);

                effects.Add(effect);
            }
        }
    }

}
