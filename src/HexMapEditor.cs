using UnityEngine;
using UniRx;

/// <summary>
/// Holds a palette and a grid reference; a left click selects the cell under the pointer and a
/// right click clears it.
/// </summary>
public class HexMapEditor : MonoBehaviour
{

    public Color[] colors;
    Color activeColor;

    public HexGrid hexGrid;

    void Update()
    {
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
        {
            hexGrid.HandleEditorInput(Camera.main.ScreenPointToRay(Input.mousePosition), Input.GetMouseButton(1));
        }
    }
}
