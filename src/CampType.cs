/*
 * Combinable camp flags; NONE is zero and the others are 0x1, 0x4, 0x10.
 */
using System;

[Flags]
public enum CampType
{
    NONE = 0x0,
    PLAYER = 0x1,
    MONSTER = 0x4,
    FRIENDLYARMY = 0x10
}
