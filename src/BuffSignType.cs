/*
 * Combinable status-sign flags, each a distinct bit from 0x2 to 0x800, none of them zero.
 */
using System;

[Flags]
public enum BuffSignType
{
    Burn = 0x2,
    Poison = 0x4,
    Curse = 0x8,
    Despeed = 0x10,
    Dizzy = 0x20,
    Palsy = 0x40,
    Frozen = 0x80,
    Fixed=0x100,
    LossIQ = 0x200,
    YourDaddy = 0x400,
    RefuseUseItem=0x800
}
