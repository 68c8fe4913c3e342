/*
 * Shows one pickup popup at a time. popUi closes any open popup, loads the popup for the item's
 * type through UIManager and, once it is loaded, records the item and offers the battle screen's
 * collect button with a trigger of the same kind. Closing the popup by its button, by picking up
 * or by AllClose runs OnClose, which clears that state and removes the button.
 */
using System;

/// <summary>
/// Opens the pickup popup of an interactive item the hero touches, and offers the battle screen's
/// interact button to pick it up.
/// </summary>
public class ItemUiPopmgr : Singleton<ItemUiPopmgr>
{
    public bool IsshowUi { get; private set; }

    private PopBase m_curPop;
    private ItemType m_curType;
    private int m_curId;

    public void popUi(ItemType _type, int _id, Action _pickupCb)
    {
        AllClose();
        INpcTrigger trigger;
        // Equipment, skills, sprites and both blueprint kinds have their own popup; any other type
        // opens the magic popup.
        switch (_type)
        {
            case ItemType.Equipment:
                trigger = new EquipTrigger();
                Open<EquipShowUI>(GlobalConfig.EquipShowUI, "equipshowui", new EquipData(_id.ToString(), true, false, false), _pickupCb);
                break;
            case ItemType.Skill:
                trigger = new SkillTrigger();
                Open<SkillView>(GlobalConfig.SkillView, "skillview", _id, _pickupCb);
                break;
            case ItemType.Sprite:
                trigger = new SpriteTrigger();
                Open<SpriteUI>(GlobalConfig.SpriteUI, "ui", _id, _pickupCb);
                break;
            case ItemType.EquipBluePrint:
            case ItemType.SkillBluePrint:
                trigger = new BlueprintTrigger();
                Open<BlueprintView>(GlobalConfig.BlueprintView, "ui", _id.ToString(), _pickupCb);
                break;
            default:
                trigger = new MagicTrigger();
                Open<MagicView>(GlobalConfig.MagicView, "magicview", _id.ToString(), _pickupCb);
                break;
        }
        // m_curPop is set only inside the load callback, so if that callback has not run when Open
        // returns, nothing is recorded and no button is offered.
        if (m_curPop == null)
        {
            return;
        }
        m_curType = _type;
        m_curId = _id;
        IsshowUi = true;
        GameUtils.BattleUi.OnEnterNpc(trigger, NpcBtnDisplayType.Collect);
    }

    private void Open<T>(string _name, string _bundle, object _data, Action _pickupCb) where T : PopBase
    {
        // Cleared first so the null check in popUi sees only this load's result.
        m_curPop = null;
        Singleton<UIManager>.Instance.LoadUI<T>(_name, ui =>
        {
            m_curPop = ui;
            ui.SetData(_data, _pickupCb);
            // PopBase.Close(true) calls closeCb, so every close of this popup ends in OnClose.
            ui.closeCb = OnClose;
        }, _bundle);
    }

    private void OnClose()
    {
        IsshowUi = false;
        m_curPop = null;
        GameUtils.BattleUi.OnExitNpc();
    }

    /// <summary>
    /// The hero walked away from the item whose popup is open.
    /// </summary>
    public void ExitDropItem(ItemType _type, int _id)
    {
        // Leaving any other item keeps the current popup open.
        if (IsshowUi && m_curType == _type && m_curId == _id)
        {
            AllClose();
        }
    }

    public void AllClose()
    {
        if (m_curPop != null)
        {
            // Close(true) runs OnClose, which also removes the battle screen's button.
            m_curPop.Close(true);
        }
        IsshowUi = false;
        m_curPop = null;
    }
}
