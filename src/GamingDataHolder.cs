/*
 * Holds the hero's HP and statistics for a mid-game save, loaded from DataManager under one key.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Random = UnityEngine.Random;
using UniRx;
using System;

/// <summary>
/// 游戏中某个时刻所需保存的字段
/// </summary>
public class GamingDataHolder
{
    public float curHp;
	/// <summary>
	/// Marked NonSerialized, so serializers that honor the attribute skip the statistics.
	/// </summary>
	[NonSerialized]
	public StasticsData stasticsData;

	private const string dataName = "gamingData";
	public static GamingDataHolder Load()
    {
        // Falls back to a fresh instance when nothing is stored under that key.
        return DataManager.GetKey<GamingDataHolder>(dataName) ?? new GamingDataHolder();
    }
}
