using UnityEngine;

/// <summary>
/// Inspector: the labels shown for an array field's elements, in order.
/// </summary>
public class ElementNameAttribute : PropertyAttribute
{
    public string[] names;

    public ElementNameAttribute(params string[] names)
    {
        this.names = names;
    }
}
