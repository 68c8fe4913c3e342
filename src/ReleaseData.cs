/*
 * Serializable description of one released asset together with its movement settings.
 */
using System;
using UnityEngine;

[Serializable]
public struct ReleaseData
{
    //释放物
    public string assetName;
    //释放物是否可以穿过石头
    public bool pass;
    public MoverData mover;
}
