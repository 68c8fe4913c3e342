/*
 * Serializable stone settings; Range limits inspector sliders only, to 0–1 for moveSpeed and
 * freeDamage and 0–10 for attackBoxScale, without clamping values set from code.
 */
using System;
using UnityEngine;

[Serializable]
public struct StoneData
{
    public StoneType type;
    public string desc;
    public int buffId;
    public bool pass;
    public Vector3 force;
    public int cdPile;
    [Range(0f, 1f)]
    public float moveSpeed;
    [Range(0f, 1f)]
    public float freeDamage;
    [Range(0f, 10f)]
    public float attackBoxScale;
    public string secondAni;
    public int secondDamage;
    public MoverData mover;
    public ReleaseData[] releases;
}
