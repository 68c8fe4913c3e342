/*
 * While the state is active, listens for the global MonitorSellerBuy event and maps its flag to
 * YesEvent for true or NoEvent for false; a null event for the received flag does nothing.
 */
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// 直接购买事件
/// </summary>
[ActionCategory("MyAction/Guide/")]
public class MonitorSellerBuy : FsmStateAction
{
    public FsmEvent YesEvent;
    public FsmEvent NoEvent;

    /// Reset

    public override void Reset()
    {
        base.Reset();
        YesEvent = null;
        NoEvent = null;
    }

    /// 退出状态

    public override void OnExit()
    {
        base.OnExit();
        // Mirrors the registration in OnEnter so the handler does not outlive the state.
        vp_GlobalEvent<bool>.Unregister("MonitorSellerBuy", Interaction);
    }

    /// 进入

    public override void OnEnter()
    {
        base.OnEnter();
        vp_GlobalEvent<bool>.Register("MonitorSellerBuy", Interaction);
    }

    public void Interaction(bool type)
    {
        if (type)
        {
            if (YesEvent != null)
            {
                Fsm.Event(YesEvent);
            }
        }
        else
        {
            if (NoEvent != null)
            {
                Fsm.Event(NoEvent);
            }
        }
    }
}
