/*
 * Removes the target object: if the prefab pool exists, knows the object's prefab by name and has
 * it spawned, the object is returned to the pool, otherwise it is destroyed. A Monster returned to
 * the pool triggers an enemy-count analysis, while destroyed objects do not. A missing target just
 * finishes.
 */
using HutongGames.PlayMaker;
using PathologicalGames;
using UnityEngine;

[ActionCategory("MyAction/SpawnPool")]
public class GameObjectDespawn : FsmStateAction
{
    public FsmOwnerDefault despawnObj;

    public GameObjectDespawn()
    {
    }

    public override void OnEnter()
    {
        var go = Fsm.GetOwnerDefaultTarget(despawnObj);
        if (go == null)
        {
            Finish();
            return;
        }
        SpawnPool pool;
        if (PoolManager.Pools.TryGetValue(GlobalConfig.Key_PrefabPool, out pool))
        {
            if (pool != null && pool.prefabs.ContainsKey(UtilFunc.RemoveCloneString(go.name)) && pool.IsSpawned(go.transform))
            {
                pool.Despawn(go.transform);
                if (go.GetComponent<Role>() && go.GetComponent<Role>() is Monster)
                    GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.EnemyNum);
            }
            else
            {
                Object.Destroy(go);
            }
        }
        else
        {
            Object.Destroy(go);
        }
        Finish();
    }
}
