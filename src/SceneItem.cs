/*
 * SceneItemData records a control's type and index, starting unused. SceneItem is a base for scene
 * objects. Awake caches the PrefabConfig and resets state; Start then reads the config and, for
 * Item-type configs, gets a fixed-item index from LevelManager and whether that item was already
 * used. Subclasses call SetInteracted to mark use, and that use is saved through LevelManager only
 * when needSave is set.
 */
using UnityEngine;

/// <summary>
/// 每个场景物品配置信息
/// </summary>
public class SceneItemData
{
    public ControllerType ItemType;    //控件类型
    public int Index;                  //控件序号
    public bool ItemUsed;              //控件是否使用过

    public SceneItemData(int _index, ControllerType _type)
    {
        Index = _index;
        ItemType = _type;
        ItemUsed = false;
    }
}

/// <summary>
/// 场景物品基类
/// 
/// </summary>
public class SceneItem : MonoBehaviour
{
    //属性
    protected PrefabConfig config;
    protected int fixedItemIndex;
    protected bool interacted;
    protected bool needSave;
    protected PrefabConfigType itemType = PrefabConfigType.Item;

    /// <summary>
    /// 当SceneItem被激活，不管是否隐藏
    /// </summary>
    protected virtual void Awake()
    {
        config = GetComponent<PrefabConfig>();
        fixedItemIndex = 0;
        interacted = false;          //默认false
        needSave = false;            //默认不需要保存
    }

    protected virtual void Start()
    {
        // Without a PrefabConfig, itemType keeps its Item default but needSave stays false, so
        // interactions are not saved.
        if (config != null)
        {
            itemType = config.ItemType;
            if (config.ItemType == PrefabConfigType.Item)
            {
                needSave = true;
                fixedItemIndex = GameUtils.GetModule<LevelManager>().GetFixedItemIndex();
                interacted = GameUtils.GetModule<LevelManager>().IsFixedItemUsed(fixedItemIndex);    
            }
        }


    }

    /// <summary>
    /// 当交互操作发生后需要执行的操作
    /// </summary>
    protected void SetInteracted()
    {
        interacted = true;

        //需要保存信息状态
        if (needSave)
        {
            GameUtils.GetModule<LevelManager>().SetSceneFixedItemUsed(fixedItemIndex);
        }
    }
}
