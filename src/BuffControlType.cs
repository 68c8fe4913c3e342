/*
 * Combinable control flags from 0x2 upward; no member is 0x1 or zero.
 */
using System;

[Flags]
public enum BuffControlType
{
    Animation = 0x2,
    Attack = 0x4,
    Move = 0x8,
    TurnTo = 0x10,
    Skills = 0x20,
    Jump = 0x40
}
