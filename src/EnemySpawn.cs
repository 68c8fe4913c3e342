/*
 * Serializable data records that place enemies by wave, pickups, NPCs and scene items in a level.
 * They have no behaviour of their own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

////怪物参数
[Serializable]
public class EnemySpawn {
    public Vector3 pos;

    public Vector3 scale;

    //怪物id
    public int id;

    //怪物波数
    public int wave;

    //怪物物体
    public GameObject obj;
}

[Serializable]
public class EnemyWave {
    /// <summary>
    /// The enemy spawns that make up one wave.
    /// </summary>
    public List<EnemySpawn> enemies;
}

// 捡取物品参数
[Serializable]
public class ItemSpawn {

    //物件名
    public string name;

    public PrefabConfigType selfType;

    //出生位置
    public Vector3 pos;

    //缩放比
    public Vector3 scale;
}

//npc参数
[Serializable]
public class NpcSpawn {
    public string prefabName;
    //npc名
    public string name;
    //npc唯一标识
    public int npcId;
    //npc对话类型key
    public int defaultTalkId;
    public string defaultTalk;
    //npc初始是否显示
    public bool defaultVisible;
    public Vector3 pos;
}

//物品参数
[Serializable]
public class SceneItemSpawn {
    //物件名
    public string name;

    /// <summary>
    /// Same fields as ItemSpawn, kept as a separate type.
    /// </summary>
    public PrefabConfigType selfType;

    //出生位置
    public Vector3 pos;

    //缩放比
    public Vector3 scale;
}
