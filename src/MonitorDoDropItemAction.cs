/*
 * While the state is active, listens for global DoDrop events; when the dropped item id matches
 * any configured id, stores the dropped object and sends the finished event.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class MonitorDoDropItemAction : FsmStateAction
{
    public FsmInt[] ItemId;
    public FsmGameObject ItemObj;
    public FsmEvent finishedEvent;

    /// Reset

    public override void Reset()
    {
        base.Reset();
        finishedEvent = null;
    }

    /// 退出状态

    public override void OnExit()
    {
        base.OnExit();
        vp_GlobalEvent<GameObject, int>.Unregister("DoDrop", DoDropItem);
    }

    /// 进入

    public override void OnEnter()
    {
        base.OnEnter();
        vp_GlobalEvent<GameObject, int>.Register("DoDrop", DoDropItem);
    }

    public void DoDropItem(GameObject go, int itemid)
    {
        for (int i = 0; i < ItemId.Length; i++)
        {
            if (ItemId[i].Value == itemid)
            {
                ItemObj.Value = go;
                // Only the first match is handled, so later matching ids add nothing. The object
                // is stored even when no finished event is set.
                if (finishedEvent != null) Fsm.Event(finishedEvent);
                break;
            }
        }
    }
}
