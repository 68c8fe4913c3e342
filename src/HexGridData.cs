/*
 * Serializable per-cell grid data: an int coordinate, color, the inmoveable flag and visual
 * assets.
 */
using System;
using UnityEngine;


[Serializable]
public struct HexGridData
{
    public int coor;
    public Color color;
    public bool inmoveable;
    public string desc;
    public Texture2D texture;
    public Sprite sprite;
    public GameObject go;
}
