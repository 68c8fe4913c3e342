/*
 * Drives a rocket barrage. On entry it lifts the GameObjects held in the FSM variables "r" and "l"
 * to world Y 20 and destroys them, and the completion of the "r" tween starts Create. Create
 * spawns Maxnum rockets, one per intervalTime, through GetRelease. They are placed on the target,
 * along a line or on a ring, according to type. Each rocket receives its spawn point, the owner's
 * BattleObject and a "Down" event through its own "main" FSM.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using DG.Tweening;
using UniRx;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/Avatar")]
    public class GoblinExcavatorRelease : FsmStateAction
    {

        [RequiredField]
        public FsmGameObject target;
        [RequiredField]
        public FsmGameObject rocket;
        [ObjectType(typeof(ExcavatorReleaseType))]
        public FsmEnum type;

        public FsmFloat intervalTime;
        public FsmInt Maxnum = 8;


        public override void OnEnter()
        {
            var rigdt = Fsm.GetFsmGameObject("r").Value;
            var ligdt = Fsm.GetFsmGameObject("l").Value;

            // Both objects tween for one second with InCirc easing; only the "r" completion starts
            // spawning.
            ligdt.transform.DOMoveY(20, 1).SetEase(Ease.InCirc).OnComplete(() =>
            {
                UnityEngine.Object.Destroy(ligdt);
            });

            rigdt.transform.DOMoveY(20, 1).SetEase(Ease.InCirc).OnComplete(() =>
            {
                UnityEngine.Object.Destroy(rigdt);
                Create();
            });
        }

        /// <summary>
        /// Parents the rocket under the scene root without keeping its world position. It is
        /// configured only when it has an FSM named "main".
        /// </summary>
        void GetRelease(Vector3 v3)
        {
            var go = GameObject.Instantiate(rocket.Value);
            go.transform.SetParent(GameUtils.Scene.transform, false);
            PlayMakerFSM fsmObj = PlayMakerFSM.FindFsmOnGameObject(go, "main");
            if (fsmObj != null)
            {
                fsmObj.Fsm.GetFsmVector3("initPos").Value = v3;
                var   battleObj = Owner.GetComponent<BattleObject>();
                fsmObj.Fsm.GetFsmObject("battleObj").Value = battleObj;
                fsmObj.Fsm.Event("Down");
            }
        }

        void Create()
        {

            // Line layout: Maxnum points 1.5 apart, centred on the target's x at the target's y.
            // Maxnum 8 gives half = 5.25, so x runs from target-5.25 to target+5.25.
            Func<Vector3[]> StartLin = ()=>
            {
                var v3s = new Vector3[Maxnum.Value];
                float half = (Maxnum.Value - 1) / 2f * 1.5f;
                var zip = new Vector3(target.Value.transform.position.x - half, target.Value.transform.position.y, 0);
                for (int i = 0; i < v3s.Length; i++)
                {
                    v3s[i] = new Vector3(zip.x+i*1.5f, zip.y, 0);
                }
                return v3s;
            };

            // Ring layout of radius 1.5 around the target, starting at angle 0, to its right.
            // Maxnum 8 puts a point every 45 degrees.
            Func<Vector3[]> StartSph = () =>
             {
                 var v3s = new Vector3[Maxnum.Value];
                 // Even step of 360 / Maxnum degrees, so the ring closes with no gap.
                 float v = 360f / Maxnum.Value;
                 float jd = 0;
                 var target_v3 =  target.Value.transform.position;
                 for (int i = 0; i < Maxnum.Value; i++)
                 {
                     float jd1 = jd / 180f * Mathf.PI;
                     float x = target_v3.x + 1.5f * Mathf.Cos(jd1);
                     float y = target_v3.y + 1.5f *Mathf.Sin(jd1);
                     v3s[i] = new Vector3(x,y, 0);
                     jd += v;
                 }
                 return v3s;
             };

            IDisposable di = null;

            Vector3[] v3s = null;
            int curNum = 0;
            // The first tick comes after intervalTime and the rest follow every intervalTime. With
            // 0.5 and Maxnum 8, rockets appear from 0.5 s through 4 s.
            di = Observable.Timer(TimeSpan.FromSeconds(intervalTime.Value), TimeSpan.FromSeconds(intervalTime.Value)).Subscribe(l =>
              {
            
                  // curNum is raised before use, so curNum - 1 indexes 0 to Maxnum - 1.
                  curNum++;
                  Vector3 v3 = Vector3.zero;
                  // Continued reads the target's position on every tick. Line and Sphere compute
                  // all points once, from the target's position at the first tick. Any other type
                  // spawns at Vector3.zero.
                  if ((ExcavatorReleaseType)type.Value == ExcavatorReleaseType.Continued)
                  {
                      v3 = target.Value.transform.position;
                  }
                  else if ((ExcavatorReleaseType)type.Value == ExcavatorReleaseType.Line)
                  {
                      if (v3s == null)
                      {
                          v3s = StartLin();
                      }
                      v3 = v3s[curNum - 1];
                  }
                  else if ((ExcavatorReleaseType)type.Value == ExcavatorReleaseType.Sphere)
                  {
                      if (v3s == null)
                      {
                          v3s = StartSph();
                      }
                      v3 = v3s[curNum - 1];
                  }
                  GetRelease(v3);

                  // Disposing after the Maxnum-th spawn stops the timer; AddTo also drops it if
                  // the owner is destroyed.
                  if (curNum >= Maxnum.Value)
                  {
                      di.Dispose();
                  }
              }).AddTo(Owner);

        }
    }
}
