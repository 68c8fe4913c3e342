/*
 * Serializable set of weighted equipment candidates for one equipment type.
 */
using System;

[Serializable]
public struct InitEquip
{
    public EquipType Genre; // 类型
    public RandomEquip[] Equips;
    [Serializable]
    public struct RandomEquip
    {
        public int EquipId;
        public int Weight;
    }
}
