/*
 * While the state is active, listens for global UiUp and UiClose events and sends the open or
 * close event of the first configured entry whose UI name equals the reported name. Registration
 * on entry and unregistration on exit are paired.
 */
using HutongGames.PlayMaker;

/// <summary>
///     监听界面状态 开启 关闭
/// </summary>
[ActionCategory("MyAction/Guide/")]
public class MonitorUIUpAction : FsmStateAction
{
    #region Nested type: MonitorUIInfoAction

    public class MonitorUIInfoAction : FsmStateAction
    {
        public FsmString UiName;
        public FsmEvent UpEvent;
        public FsmEvent CloseEvent;

        public override void Reset()
        {
            base.Reset();
            UiName = null;
            UpEvent = null;
            CloseEvent = null;
        }
    }

    #endregion

    public MonitorUIInfoAction[] MonitorUI;

    /// Reset

    public override void Reset()
    {
        base.Reset();
        MonitorUI = null;
    }

    /// 退出状态

    public override void OnExit()
    {
        base.OnExit();
        vp_GlobalEvent<UIBase, string>.Unregister("UiUp", UiUp);
        vp_GlobalEvent<UIBase, string>.Unregister("UiClose", UiClose);
    }

    /// 进入

    public override void OnEnter()
    {
        base.OnEnter();
        vp_GlobalEvent<UIBase, string>.Register("UiUp", UiUp);
        vp_GlobalEvent<UIBase, string>.Register("UiClose", UiClose);
    }

    public void UiUp(UIBase ui, string name)
    {
        for (int i = 0; i < MonitorUI.Length; i++)
        {
            // The name comparison is exact and case-sensitive, through string.Equals.
            if (MonitorUI[i].UiName != null && name.Equals(MonitorUI[i].UiName.Value))
            {
                if (MonitorUI[i].UpEvent != null)
                {
                    Fsm.Event(MonitorUI[i].UpEvent);
                    // The loop stops only after an event is sent, so a matching entry without an
                    // open event lets a later entry with the same name respond. Example: entries
                    // [Shop with no UpEvent, Shop with E]; opening Shop sends E.
                    break;
                }
            }
        }
    }

    public void UiClose(UIBase ui, string name)
    {
        for (int i = 0; i < MonitorUI.Length; i++)
        {
            if (MonitorUI[i].UiName != null && name.Equals(MonitorUI[i].UiName.Value))
            {
                if (MonitorUI[i].CloseEvent != null)
                {
                    Fsm.Event(MonitorUI[i].CloseEvent);
                    break;
                }
            }
        }
    }
}
