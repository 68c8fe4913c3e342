/*
 * On entry, spawns one copy of the target's prefab, by the target's name, at each spawn point, and
 * initializes it through its main FSM with spawn data, direction and the spawn point before
 * sending it GameObjectInit. A missing target or an empty spawn-point list spawns nothing.
 */
using HutongGames.PlayMaker;
using PathologicalGames;
using UnityEngine;

[ActionCategory("MyAction/SpawnPool")]
public class GameObjectSpawn : FsmStateAction
{
    public FsmOwnerDefault spawnObj;
    public FsmGameObject[] spawnPointObjs;

    [CheckForComponent(typeof(BattleObject))]
    public FsmObject spawnData;

    public FsmEnum direction;

    private GameObject m_self;

    public GameObjectSpawn()
    {
    }

    public override void OnEnter()
    {
        m_self = Fsm.GetOwnerDefaultTarget(spawnObj);
        if (m_self == null)
        {
            Finish();
            return;
        }

        if (spawnPointObjs.Length > 0)
        {
            for (int i = 0; i < spawnPointObjs.Length; i++)
            {
                DoSpawn(spawnPointObjs[i]);
            }
        }
        Finish();
    }

    private void DoSpawn(FsmGameObject _posObj)
    {
        // The copy is loaded by the target's name from the prefab pool under releaseobjs, parented
        // to GameUtils.Scene at the origin, and moved to the spawn point afterwards.
        var go = ObjLoadManager.LoadObj(m_self.name, GlobalConfig.Key_PrefabPool, "releaseobjs", Vector3.zero, Quaternion.identity, GameUtils.Scene.transform);
        if (go == null)
        {
            debug.log("释放物为空");
            return;
        }
        go.transform.position = _posObj.Value.transform.position;
        var fsm = PlayMakerFSM.FindFsmOnGameObject(go, "main");
        if (fsm != null)
        {
            fsm.Fsm.GetFsmObject("battleObj").Value = spawnData.Value;
            fsm.Fsm.GetFsmEnum("direction").Value = direction.Value;
            fsm.Fsm.GetFsmGameObject("posObj").Value = _posObj.Value;
            // The variables are set before the event so the FSM's init state can read them.
            fsm.Fsm.Event("GameObjectInit");
        }
    }


    private void DoSpawn(SpawnPool _pool, Vector3 _pos)
    {
        var trans = _pool.Spawn(m_self.transform, _pos, Quaternion.identity);
        if (trans != null)
        {
            var fsm = PlayMakerFSM.FindFsmOnGameObject(trans.gameObject, "main");
            if (fsm != null)
            {
                fsm.Fsm.GetFsmObject("battleObj").Value = spawnData.Value;
            }
        }
    }
}
