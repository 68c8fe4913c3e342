using UnityEngine;

/// <summary>
/// Inspector: shows a [Flags] enum field as a multi-choice mask.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute
{
}
