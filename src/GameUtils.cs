using System;
using System.Collections.Generic;
using System.Reflection;
using HutongGames.PlayMaker;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Shortcuts to the modules, the hero, the room and the battle screen, and small helpers shared by
/// the game's scripts and FSM actions.
/// </summary>
public static class GameUtils
{
    public static T GetModule<T>() where T : GameModule
    {
        return GameManager.Instance.GetModule<T>();
    }

    public static Player Hero
    {
        get { return GetModule<LevelManager>().Player; }
    }

    public static BattleObject HeroObj
    {
        get { return GetModule<LevelManager>().PlayerObj; }
    }

    public static GameScene Scene
    {
        get { return GetModule<LevelManager>().GameScene; }
    }

    public static BattleUI BattleUi
    {
        get { return Singleton<UIManager>.Instance.GetUI<BattleUI>(); }
    }

    #region FSM
    public static void SendPlayerFsmEvent(string _event, string _fsmName)
    {
        if (Hero != null)
        {
            SendObjFsmEvent(Hero.gameObject, _event, _fsmName);
        }
    }

    /// <summary>
    /// Sends the event to the named FSM of every object with the tag.
    /// </summary>
    public static void SendObjFsmEvent(string _tag, string _fsmName, string _event)
    {
        foreach (var obj in GameObject.FindGameObjectsWithTag(_tag))
        {
            SendObjFsmEvent(obj, _event, _fsmName);
        }
    }

    public static void SendObjFsmEvent(GameObject _obj, string _event, string _fsmName = "main")
    {
        var fsm = PlayMakerFSM.FindFsmOnGameObject(_obj, _fsmName);
        if (fsm != null)
        {
            fsm.SendEvent(_event);
        }
    }

    public static void DisableFsm(GameObject _obj, string _fsmName)
    {
        var fsm = PlayMakerFSM.FindFsmOnGameObject(_obj, _fsmName);
        if (fsm != null)
        {
            fsm.enabled = false;
        }
    }

    /// <summary>
    /// Pauses the FSM, keeping the name of the state it was in.
    /// </summary>
    public static void StopFsmAction(PlayMakerFSM _fsm, ref string _stateName)
    {
        if (_fsm == null)
        {
            return;
        }
        _stateName = _fsm.ActiveStateName;
        _fsm.enabled = false;
    }

    public static void ContinueFsmAction(PlayMakerFSM _fsm, string _stateName)
    {
        if (_fsm == null)
        {
            return;
        }
        _fsm.enabled = true;
        if (!string.IsNullOrEmpty(_stateName))
        {
            _fsm.SetState(_stateName);
        }
    }

    public static T GetObjFsmVariable<T>(GameObject _obj, string _varName, string _fsmName)
    {
        var fsm = PlayMakerFSM.FindFsmOnGameObject(_obj, _fsmName);
        var variable = fsm == null ? null : fsm.FsmVariables.GetVariable(_varName);
        return variable == null ? default(T) : (T)variable.RawValue;
    }

    public static void SetObjFsmVariable<T>(GameObject _obj, string _varName, T _value, string _fsmName)
    {
        var fsm = PlayMakerFSM.FindFsmOnGameObject(_obj, _fsmName);
        var variable = fsm == null ? null : fsm.FsmVariables.GetVariable(_varName);
        if (variable != null)
        {
            variable.RawValue = _value;
        }
    }

    public static bool IsTag(FsmString[] _tags, string _tag)
    {
        foreach (var tag in _tags)
        {
            if (tag.Value == _tag)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsLayer(FsmInt[] _layers, int _layer)
    {
        foreach (var layer in _layers)
        {
            if (layer.Value == _layer)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// A table cell holds a value unless it is empty or "-1"; "0" also counts as empty unless
    /// _zeroIsEmpty is false.
    /// </summary>
    public static bool CsvFieldNotEmpty(string _field, bool _zeroIsEmpty = true)
    {
        return !string.IsNullOrEmpty(_field) && _field != "-1" && !(_zeroIsEmpty && _field == "0");
    }

    public static int GetEnumCount<T>()
    {
        return Enum.GetValues(typeof(T)).Length;
    }

    /// <summary>
    /// Picks an index at random, each in proportion to its weight.
    /// </summary>
    public static int CalcGroupWeight(List<int> _weights)
    {
        int total = 0;
        foreach (var weight in _weights)
        {
            total += weight;
        }
        int roll = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < _weights.Count; i++)
        {
            if (roll < _weights[i])
            {
                return i;
            }
            roll -= _weights[i];
        }
        return _weights.Count - 1;
    }

    public static bool IsVariableInArray<T>(T[] _array, T _value)
    {
        return Array.IndexOf(_array, _value) >= 0;
    }

    public static bool IsItemEquipped(int _id)
    {
        return GetModule<EquipManager>().IsEquipped(_id) || IsVariableInArray(GetModule<SkillManager>().ElementSkills, _id);
    }

    public static void ShowTips(string _tips)
    {
        var tipsUi = Singleton<UIManager>.Instance.GetUI<TipsUI>();
        if (tipsUi != null)
        {
            tipsUi.ShowTips(_tips);
        }
        Debug.Log("[tips] " + _tips);
    }

    #region Audio
    public static void PlayAudio(string _audioName)
    {
        var clip = AssetBundleMgr.LoadAssetBundleObj<AudioClip>("audios", _audioName);
        if (clip != null)
        {
            GameManager.Instance.audioInstance.PlayOneShot(clip, GameManager.Instance.audioVol);
        }
    }

    public static void PlayMusic(string _audioName, bool _loop)
    {
        var source = GameManager.Instance.audioInstance;
        source.clip = AssetBundleMgr.LoadAssetBundleObj<AudioClip>("audios", _audioName);
        source.loop = _loop;
        source.volume = GameManager.Instance.musicVol;
        source.Play();
    }
    #endregion

    /// <summary>
    /// Warns when a skill asset lacks the entries its animation events index into.
    /// </summary>
    public static void CheckSkill(Avatar _avatar, AttackSkill _skill, string _event, int _count)
    {
        if (_count <= 0)
        {
            Debug.LogWarning(_avatar.name + ": skill " + _skill.id + " has no '" + _event + "' entries");
        }
    }

    public static Collider2D[] AttackAreaMulti(Vector2 _min, Vector2 _max, int _layerMask)
    {
        return Physics2D.OverlapAreaAll(_min, _max, _layerMask);
    }

    /// <summary>
    /// Makes the prefab a pooled prefab of the shared prefab pool.
    /// </summary>
    public static void AddPrefabIntoPool(Transform _prefab, int _preloadAmount, int _cullAbove, int _cullDelay)
    {
        SpawnPool pool;
        if (!PoolManager.Pools.TryGetValue(GlobalConfig.Key_PrefabPool, out pool))
        {
            pool = PoolManager.Pools.Create(GlobalConfig.Key_PrefabPool);
        }
        if (pool.prefabs.ContainsKey(_prefab.name))
        {
            return;
        }
        var prefabPool = new PrefabPool(_prefab);
        prefabPool.preloadAmount = _preloadAmount;
        prefabPool.cullAbove = _cullAbove;
        prefabPool.cullDelay = _cullDelay;
        pool.CreatePrefabPool(prefabPool);
    }

    /// <summary>
    /// Position on the battle screen of a world position, through the main camera's viewport.
    /// </summary>
    public static Vector3 WorldToUIPoint(Transform _trans)
    {
        var viewport = Camera.main.WorldToViewportPoint(_trans.position);
        return new Vector3((viewport.x - 0.5f) * Screen.width, (viewport.y - 0.5f) * Screen.height, 0f);
    }

    /// <summary>
    /// Seconds as m:ss, or h:mm:ss from an hour on.
    /// </summary>
    public static string FormatTime(int _seconds)
    {
        var time = TimeSpan.FromSeconds(_seconds);
        return time.TotalHours >= 1 ? string.Format("{0}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds)
            : string.Format("{0}:{1:D2}", time.Minutes, time.Seconds);
    }

    /// <summary>
    /// Area of a simple polygon (shoelace formula).
    /// </summary>
    public static float ComputePolygonArea(List<Vector2> _points)
    {
        float area = 0f;
        for (int i = 0; i < _points.Count; i++)
        {
            var a = _points[i];
            var b = _points[(i + 1) % _points.Count];
            area += a.x * b.y - b.x * a.y;
        }
        return Mathf.Abs(area) * 0.5f;
    }

    #region Particles
    /// <summary>
    /// The longest duration plus start lifetime of the particle systems under the transform.
    /// </summary>
    public static float ParticleSystemLength(Transform _trans)
    {
        float length = 0f;
        foreach (var particle in _trans.GetComponentsInChildren<ParticleSystem>())
        {
            var main = particle.main;
            length = Mathf.Max(length, main.duration + main.startLifetime.constantMax);
        }
        return length;
    }

    public static void ScaleParticleSystem(GameObject _obj, float _scale)
    {
        foreach (var particle in _obj.GetComponentsInChildren<ParticleSystem>())
        {
            var main = particle.main;
            main.startSizeMultiplier *= _scale;
            main.startSpeedMultiplier *= _scale;
        }
    }
    #endregion

    /// <summary>
    /// Logs every field of the object with its value.
    /// </summary>
    public static void LogFields(object _obj)
    {
        var fields = _obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        var lines = new List<string>();
        foreach (var field in fields)
        {
            lines.Add(field.Name + ": " + field.GetValue(_obj));
        }
        Debug.Log(string.Join("\n", lines));
    }
}
