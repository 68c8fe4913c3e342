using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Lives on the first scene's object with the intro video and the music source. It creates and
/// initialises the modules, then starts the player's save and, after the intro, the game.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public bool isDebug;
    public bool IsTest;
    public bool SkipGuide;

    public float musicVol = 1f;
    public float audioVol = 1f;
    public AudioSource audioInstance;

    public PlatformGateway platformGateway = new PlatformGateway();

    // Init order matters: later modules read what earlier ones loaded in OnModuleInit.
    private readonly List<GameModule> m_modules = new List<GameModule>();
    private Dictionary<string, MapConfig.MapInfo> m_mapDic;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        if (audioInstance == null)
        {
            audioInstance = GetComponent<AudioSource>();
        }
    }

    void Start()
    {
        m_modules.Add(new LevelManager());
        m_modules.Add(new ItemManager());
        m_modules.Add(new EquipManager());
        m_modules.Add(new SkillManager());
        m_modules.Add(new TalentManager());
        m_modules.Add(new DevilManager());
        m_modules.Add(new MagicManager());
        m_modules.Add(new SpriteManager());
        m_modules.Add(new TriggerManager());
        m_modules.Add(new AppleIAP());
        foreach (var module in m_modules)
        {
            module.OnModuleInit(this);
        }
        Singleton<SaveManager>.Instance.NewPlayerInit(GetComponent<VideoPlayer>(), () => GetModule<LevelManager>().Init());
    }

    public T GetModule<T>() where T : GameModule
    {
        foreach (var module in m_modules)
        {
            if (module is T)
            {
                return (T)module;
            }
        }
        return null;
    }

    public void ResetAllModules()
    {
        foreach (var module in m_modules)
        {
            module.OnModuleResetData(this);
        }
    }

    public void QuitModule<T>() where T : GameModule
    {
        var module = GetModule<T>();
        if (module != null)
        {
            module.OnModuleResetData(this);
        }
    }

    /// <summary>
    /// Room data (waves, items, NPCs) by the room's asset name, read once from Resources/MapConfig.
    /// </summary>
    public Dictionary<string, MapConfig.MapInfo> GetMapDic()
    {
        if (m_mapDic == null)
        {
            m_mapDic = new Dictionary<string, MapConfig.MapInfo>();
            var config = Resources.Load<MapConfig>("MapConfig");
            if (config != null)
            {
                foreach (var info in config.maps)
                {
                    m_mapDic[info.name] = info;
                }
            }
        }
        return m_mapDic;
    }
}
