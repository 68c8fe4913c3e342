/*
 * Serializable motion setting: path shape, duration and an offset vector.
 */
using System;
using UnityEngine;


[Serializable]
public struct MoverData
{
	public MotionType type;
	public float duration;
	public Vector3 offset;
}
