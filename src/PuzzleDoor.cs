/*
 * Puzzle door that unlocks with an inventory item. Entering its trigger on the hit layer asks the
 * battle UI to show it, and OnClickBtnAction unlocks the door when at least one item is held, or
 * sends ItemInsufficient otherwise. Each door type takes its settings from its DoorBasic config,
 * and unlock results reach the object's main PlayMaker FSM as events. A door already unlocked on
 * load replays its saved state and keeps listening only if it is repeatable.
 */
using UnityEngine;
using UniRx.Triggers;
using UniRx;

/// <summary>
/// Per-door key settings serialized on PuzzleDoor; Awake overwrites both flags according to the
/// door type.
/// </summary>
[System.Serializable]
public class DoorBasic
{
    /// <summary>
    /// 钥匙对应的道具id
    /// </summary>
    public int ItemId;
    /// <summary>
    /// 永久生效，即解锁之后，玩家的道具减少不会导致门回锁
    /// </summary>
    public bool EternalValid; 
    /// <summary>
    /// 玩家可在解锁之后反复开关门
    /// </summary>
    public bool RepeatOperate;
    public bool IsItemEnough()
    {
        // Every door type needs at least one item of ItemId, even the types that never consume it.
        return GameUtils.GetModule<ItemManager>().GetItemCount(ItemId) >= 1;
    }
    public virtual void UnlockAction()
    {
    }

    public virtual void ClickBtnAction()
    {
    }
}

public class PuzzleDoor : SceneItem
{
    /// <summary>
    /// 关卡门的类型
    /// </summary>
    public PuzzleDoorType selfType;

    private CompositeDisposable m_disposable;

    [System.Serializable]
    class KeyDoor:DoorBasic { }
    [System.Serializable]
    class DemonDoor:DoorBasic { }
    [System.Serializable]
    class PortalDoor :DoorBasic{ }


    [SerializeField]
    KeyDoor m_keyDoor;
    [SerializeField]
    DemonDoor m_demonDoor;
    [SerializeField]
    PortalDoor m_portalDoor;

    DoorBasic m_thisDoor;

    private bool m_canInteract;

    protected override void Awake()
    {
        base.Awake();
        m_disposable = new CompositeDisposable();
        m_canInteract = true;
        // Key doors consume their item and work once, Demon doors keep their item and work once,
        // and Portal doors keep it and can be used again. A type matching none of these leaves
        // m_thisDoor null.
        switch (selfType)
        {
            case PuzzleDoorType.Key:
                m_thisDoor = m_keyDoor;
                m_thisDoor.EternalValid = false;
                m_thisDoor.RepeatOperate = false;
                break;
            case PuzzleDoorType.Demon:
                m_thisDoor = m_demonDoor;
                m_thisDoor.EternalValid = true;
                m_thisDoor.RepeatOperate = false;
                break;
            case PuzzleDoorType.Portal:
                m_thisDoor = m_portalDoor;
                m_thisDoor.EternalValid = true;
                m_thisDoor.RepeatOperate = true;
                break;
        }
    }

    protected override void Start()
    {
        base.Start();
        if (interacted)
        {
            InitUnlockAction();
        }
        // Listening is needed while the door is still locked, or after unlock only for repeatable
        // doors, so an opened one-use door never reacts again.
        if((m_thisDoor.RepeatOperate && interacted) || !interacted)
        {
            transform.OnTriggerEnter2DAsObservable()
                .Subscribe(
                co =>
                {
                    if (co.tag == TagMgr.Player && co.gameObject.layer == LayersMgr.HitLayer && m_canInteract)
                    {
                        GameUtils.BattleUi.OnPuzzleDoorTrigger(this);
                    }

                }).AddTo(m_disposable);
            transform.OnTriggerExit2DAsObservable()
                .Subscribe(
                co =>
                {
                    if (co.tag == TagMgr.Player && co.gameObject.layer == LayersMgr.HitLayer && m_canInteract)
                    {
                        GameUtils.BattleUi.OnExitPuzzleDoorTrigger();
                    }

                }).AddTo(m_disposable);
        }

    }

    private void OnDestroy()
    {
        // Disposing ends both trigger subscriptions along with the door.
        m_disposable.Dispose();
    }

    /// <summary>
    /// 获取当前门是否开启
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockStatus()
    {
        return interacted;
    }

    public void SetUnlock()
    {
        // A one-use door unlocks only once, while repeatable doors run UnLockAction on every call.
        if (!m_thisDoor.RepeatOperate && interacted)
            return;
        SetInteracted();
        UnLockAction();
    }

    void InitUnlockAction()
    {
        GameUtils.SendObjFsmEvent(this.gameObject, "SavePoint", "main");
    }

    void UnLockAction()
    {
        // Only Key doors, the one type with EternalValid false, spend one item here;
        // ItemSufficient is sent for every type.
        if (!m_thisDoor.EternalValid) //不是永久生效
            GameUtils.GetModule<ItemManager>().AddItem(m_thisDoor.ItemId, -1 ,true);
        GameUtils.SendObjFsmEvent(this.gameObject, "ItemSufficient", "main");
    }

    public void OnClickBtnAction()
    {
        if(m_thisDoor.IsItemEnough())
        {
            SetUnlock();
        }
        else
        {
            GameUtils.SendObjFsmEvent(this.gameObject, "ItemInsufficient", "main");
        }
    }

    public void SwtichInteractive(bool _active)
    {
        // While false, trigger enter and exit are ignored, so the UI is neither shown nor closed.
        m_canInteract = _active;
    }
}
