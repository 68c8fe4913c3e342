/*
 * Removes the owner from play: it returns the object to the shared prefab pool when the pool
 * spawned it, otherwise it destroys it. Before that it resets the local position and clears the
 * first Spine animation track, then finishes in every case.
 */
using PathologicalGames;
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Custom")]
    [Tooltip("")]
    public class RecycleSelf : FsmStateAction
    {
        public override void OnEnter()
        {
            if (Owner != null)
            {
                SpawnPool _pool = PathologicalGames.PoolManager.Pools[GlobalConfig.Key_PrefabPool];

                Owner.transform.localPosition = Vector3.zero;

                var skeletonAnimation = Owner.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();

                // Clearing track 0 keeps a reused pooled instance from continuing the old
                // animation.
                if (null != skeletonAnimation && null != skeletonAnimation.state)
                {
                    skeletonAnimation.state.ClearTrack(0);
                }

                // The pool key is the object name without its clone suffix; despawning needs a
                // known prefab and an instance the pool has spawned, so anything else is
                // destroyed.
                if (
                    _pool != null && _pool.prefabs.ContainsKey(UtilFunc.RemoveCloneString(Owner.name)) &&
                    _pool.IsSpawned(Owner.transform))
                {
                    _pool.Despawn(Owner.transform);
                }
                else
                {
                    Object.Destroy(Owner);
                }
            }

            Finish();
        }


        public override void OnExit()
        { }

        public override void OnUpdate()
        { }
    }
}
