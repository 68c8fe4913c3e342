using CSV;
using UniRx;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 场景内怪物生成管理器
/// </summary>
public static class EnemyBornMgr {

    public static List<EnemyWave> CurrentEnemies;
    public static int CurEnemyWave;

    /// <summary>
    /// 初始化场景内怪物
    /// </summary>
    /// <param name="map"></param>
    /// <param name="_assetName"></param>
    public static void InitCurSceneEnemy(MapConfig.MapInfo map, string _assetName)
    {
        // The wave list is kept so that later waves can activate the objects stored on each entry.
        CurrentEnemies = map.allEnemies;
        // -1 means no wave has started yet.
        CurEnemyWave = -1;
        if (CurrentEnemies == null || CurrentEnemies.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < CurrentEnemies.Count; i++)
        {
            for (int j = 0; j < CurrentEnemies[i].enemies.Count; j++)
            {
                var enemyData = monster.getline(CurrentEnemies[i].enemies[j].id.ToString());
                var objEnemy = 
                    ObjLoadManager.LoadObj(enemyData.model, GlobalConfig.Key_PrefabPool, "monsters",
                    CurrentEnemies[i].enemies[j].pos, Quaternion.identity, GameUtils.Scene.transform, enemyData.type == 1);
                objEnemy.transform.localScale = CurrentEnemies[i].enemies[j].scale;
                objEnemy.GetComponent<PrefabConfig>().ID = CurrentEnemies[i].enemies[j].id;
                objEnemy.GetComponent<PrefabConfig>().Wave = CurrentEnemies[i].enemies[j].wave;
                objEnemy.GetComponent<Monster>().SelfInit(CurrentEnemies[i].enemies[j].id);
                // A monster back from the pool holds the handler from its last room already.
                objEnemy.GetComponent<Monster>().onDead -= OnEnemyDead;
                objEnemy.GetComponent<Monster>().onDead += OnEnemyDead;
                CurrentEnemies[i].enemies[j].obj = objEnemy;
                // Every monster of every wave is created up front and kept inactive until its wave
                // is activated.
                CurrentEnemies[i].enemies[j].obj.SetActive(false);
            }
        }
        // The bundle is unloaded after all monsters are loaded; passing false keeps the loaded
        // instances alive.
        AssetBundleMgr.Unload("monsters", false);
        // The fight starts with the first wave once the entry door has closed behind the hero,
        // 2.5 s after LevelManager.SetGameScene; leaving the room before that cancels it.
        Observable.Timer(System.TimeSpan.FromSeconds(2.5)).Subscribe(_ => NextWave(Vector3.zero)).AddTo(GameUtils.Scene);
    }

    /// <summary>
    /// Activates the next wave; after the last one the room opens where its last monster fell.
    /// </summary>
    private static void NextWave(Vector3 _lastMonsterPos)
    {
        if (++CurEnemyWave < CurrentEnemies.Count)
            CurrentEnemies[CurEnemyWave].enemies.ForEach(e => e.obj.SetActive(true));
        else
            GameUtils.Scene.OnOpenDoor(_lastMonsterPos);
    }

    private static void OnEnemyDead(Monster _monster)
    {
        // Only a kill in the current wave counts: a monster that goes with a room left mid-fight
        // still has its HP.
        if (_monster.battleObj.CurHp > 0 || CurEnemyWave < 0 || CurEnemyWave >= CurrentEnemies.Count
            || !CurrentEnemies[CurEnemyWave].enemies.Exists(e => e.obj == _monster.gameObject)) return;
        // The wave is over when no other monster of it is still up (despawned or destroyed).
        if (!CurrentEnemies[CurEnemyWave].enemies.Exists(e => e.obj != _monster.gameObject && e.obj != null && e.obj.activeSelf))
            NextWave(_monster.transform.position);
    }
}
