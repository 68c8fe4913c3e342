/*
 * Combinable flag bits 0x1, 0x4 and 0x10; Hit's 16 equals 0x10.
 */
using System;

[Flags]
public enum TrapActivityType
{
    TriggerDamage = 0x1,
    Nav = 0x4,
    Hit = 16 
}
