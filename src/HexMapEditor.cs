using UnityEngine;
using UniRx;

/// <summary>
/// Holds a palette and a grid reference only; it has no behaviour.
/// </summary>
public class HexMapEditor : MonoBehaviour
{

    public Color[] colors;
    Color activeColor;

    public HexGrid hexGrid;
}
