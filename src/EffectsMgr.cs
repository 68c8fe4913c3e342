using UnityEngine;

/// <summary>
/// 特效管理: the render and effect quality levels (DebugUI) and the effect of the current room
/// (the map table's effectName). Made on first use, under the GameManager, so it outlives scenes.
/// </summary>
public class EffectsMgr : MonoBehaviour
{
    /// <summary>
    /// Render resolution: (5 - level) * 20% of w x h, so Full is 100% and Lowest 20%.
    /// </summary>
    public enum RenderLevel
    {
        Full,
        High,
        Medium,
        Low,
        Lowest
    }

    /// <summary>
    /// Effect quality: Low hides the room effect.
    /// </summary>
    public enum Efflevel
    {
        Low = 1,
        Medium = 2,
        High = 3
    }

    private static EffectsMgr _ins;

    public static EffectsMgr ins
    {
        get
        {
            if (!_ins)
            {
                GameObject go = new GameObject("EffectsMgr");
                go.transform.parent = GameManager.Instance.transform;
                _ins = go.AddComponent<EffectsMgr>();
            }
            return _ins;
        }
    }

    /// <summary>
    /// The full screen size, taken when the manager is made.
    /// </summary>
    public int w;
    public int h;

    private RenderLevel renderLevel;
    private Efflevel effLevel = Efflevel.High;
    private string roomId;
    private GameObject roomEffect;

    void Awake()
    {
        w = Screen.width;
        h = Screen.height;
    }

    public void SetRender(RenderLevel level)
    {
        renderLevel = level;
    }

    public void SetEffects(Efflevel level)
    {
        effLevel = level;
        if (roomId != null)
            UpdateEffShow(roomId);
    }

    /// <summary>
    /// Replaces the shown room effect with the one the map table names for roomId (asset
    /// effectName of bundle "effects"); none when the name is empty or the level is Low.
    /// </summary>
    public void UpdateEffShow(string roomId)
    {
        this.roomId = roomId;
        if (roomEffect != null)
        {
            Destroy(roomEffect);
            roomEffect = null;
        }
        string effectName = CSV.map.getline(roomId).effectName;
        if (effLevel == Efflevel.Low || !GameUtils.CsvFieldNotEmpty(effectName))
            return;
        roomEffect = AssetBundleMgr.LoadAssetBundle("effects", effectName);
        if (roomEffect != null)
            roomEffect.transform.SetParent(transform, false);
    }
}
