using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图配置: per room (by the room's asset name) the monster waves, scene items and NPCs.
/// </summary>
[CreateAssetMenu(menuName = "Config/MapConfig")]
public class MapConfig : ScriptableObject
{
    [Serializable]
    public class MapInfo
    {
        /// <summary>
        /// The room's asset name (map table column prefab).
        /// </summary>
        public string name;
        public List<EnemyWave> allEnemies;
        public List<SceneItemSpawn> items;
        public List<NpcSpawn> npcs;
    }

    public List<MapInfo> maps;
}
