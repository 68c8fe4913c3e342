/*
 * Serializable equipment appearance: main type, weapon subtype and an array of slot data.
 */
using System;

[Serializable]
public struct EquipSkin
{
    public EquipType MainType;
    public WeaponType SubType;
    public SlotData[] Slot;
}
