/*
 * Answers yes-or-no checks by type: whether new equip blueprints are waiting to be submitted, and
 * whether any owned equip still lacks material; an unknown type answers false.
 */
using System.Collections.Generic;

public class ProsecutorMgr : Singleton<ProsecutorMgr>
{

    public enum ProsecutorType
    {
        /// <summary>
        /// 是否有提交的图纸
        /// </summary>
        SubmittedDrawings,
        /// <summary>
        /// 是否有怨念可以提交
        /// </summary>
        SubmitEnergy
    }

    public bool Prosecutor(ProsecutorType types)
    {
        switch (types)
        {
            case ProsecutorType.SubmittedDrawings:
                return GetSubmittedDrawings();
            case ProsecutorType.SubmitEnergy:
                return GetSubmitEnergy();
            default:
                return false;
        }
    }

    public bool GetSubmittedDrawings()
    {
        // Short-circuiting keeps GetNewBluePrint from running unless HasNewBluePrint is true, and
        // an empty list still counts as nothing to submit.
        if (Singleton<SaveManager>.Instance.HasNewBluePrint(ItemType.EquipBluePrint) && Singleton<SaveManager>.Instance.GetNewBluePrint(ItemType.EquipBluePrint).Count > 0)
        {
            debug.log(false, "有图纸可以提交");
            return true;
        }
        debug.log(false, "没有图纸可以提交");
        return false;
    }

    public bool GetSubmitEnergy()
    {
        Dictionary<string, EquipData> _equipDatas = GameUtils.GetModule<EquipManager>().AllOwnedEquips;
        
        // Returns on the first equip whose Progress is below its material total; no owned equips,
        // or all of them full, gives false.
        foreach (EquipData current in _equipDatas.Values)
        {
            if (current.Progress < current.Material.TotalNum)
            {
                debug.log(false, "有能量可以提交");
                return true;
            }
        }

        debug.log(false, "没有能量可以提交");
        return false;
    }
}
