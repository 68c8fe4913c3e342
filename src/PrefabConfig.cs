using UnityEngine;

/// <summary>
/// 预制体配置: what a placed prefab is (monster id and wave, scene item kind and state).
/// </summary>
public class PrefabConfig : MonoBehaviour
{
    public int ID;
    public int Wave;
    public PrefabConfigType ItemType;
    public ControllerType StatusType;
    /// <summary>
    /// Shared with LevelManager's list of the room's dynamic items.
    /// </summary>
    public SceneItemData ItemStatus;
}
