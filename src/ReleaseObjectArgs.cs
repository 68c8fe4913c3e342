/*
 * Serializable spawn setup: a bone anchor name, an offset from it, and a prefab.
 */
using System;
using UnityEngine;
[Serializable]
public struct ReleaseObjectArgs
{
    //释放挂点
    public string anchorBone;
    //释放的挂点偏移
    public Vector3 offset;
    //释放的预制体
    public GameObject prefab;
}
