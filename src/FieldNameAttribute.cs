using UnityEngine;

/// <summary>
/// Inspector: the label shown for the field.
/// </summary>
public class FieldNameAttribute : PropertyAttribute
{
    public string name;

    public FieldNameAttribute(string name)
    {
        this.name = name;
    }
}
