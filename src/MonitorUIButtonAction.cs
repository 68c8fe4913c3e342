/*
 * Watches guide-specified UI buttons while the state is active: on entry each configured path is
 * resolved to a Button through GuideManager and given a click listener that sends that entry's
 * event. Every listener added is recorded so exit can remove those still attached.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine.Events;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

/// <summary>
///     监听界面按钮
/// </summary>
[ActionCategory("MyAction/Guide/")]
public class MonitorUIButtonAction : FsmStateAction
{
    #region Nested type: MonitorUIButtonInfoAction

    public class MonitorUIButtonInfoAction : FsmStateAction
    {
        public FsmString UiButtonPath;
        public FsmEvent ClickedEvent;

        public override void Reset()
        {
            base.Reset();
            UiButtonPath = null;
            ClickedEvent = null;
        }
    }

    #endregion

    public MonitorUIButtonInfoAction[] MonitorButton;

    /// <summary>
    /// Pairs each button with the exact delegate added to it, since RemoveListener needs that same
    /// instance.
    /// </summary>
    private readonly List<KeyValuePair<Button, UnityAction>> listeners = new List<KeyValuePair<Button, UnityAction>>();

    /// Reset

    public override void Reset()
    {
        base.Reset();
        MonitorButton = null;
    }

    /// 退出状态

    public override void OnExit()
    {
        base.OnExit();
        // Listeners already removed by a click are simply not found; clearing afterwards lets the
        // next entry start with an empty list.
        foreach (var listener in listeners) listener.Key.onClick.RemoveListener(listener.Value);
        listeners.Clear();
    }

    /// 进入

    public override void OnEnter()
    {
        base.OnEnter();
        for (int i = 0; i < MonitorButton.Length; i++)
        {
            var e = MonitorButton[i];
            // Checks the FsmString reference, not its value.
            if (e.UiButtonPath != null)
            {
                Button button = GuideManager.Instance.FindUIButton(e.UiButtonPath.Value);
                UnityAction action = null;
                // The listener removes itself on the first click, so each button fires once. A
                // button that is never clicked loses its listener when the state exits.
                action = () =>
                {
                    button.onClick.RemoveListener(action);
                    if (e.ClickedEvent != null) Fsm.Event(e.ClickedEvent);
                };
                button.onClick.AddListener(action);
                listeners.Add(new KeyValuePair<Button, UnityAction>(button, action));
            }
        }
    }
}
