using System;
using UnityEngine;

/// <summary>
/// Inspector: shows the field as a bit mask of the enum type's members.
/// </summary>
public class BitMaskAttribute : PropertyAttribute
{
    public Type propType;

    public BitMaskAttribute(Type aType)
    {
        propType = aType;
    }
}
