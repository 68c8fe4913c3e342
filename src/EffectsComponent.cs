using UnityEngine;

/// <summary>
/// Marks a UI effect object (SmithyUI looks its effects up by this component).
/// </summary>
public class EffectsComponent : MonoBehaviour
{
}
