/*
 * Editor-created asset of tunable game constants, exposed through a static Instance property.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Config/CustomVars")]
public class CustomVars : ScriptableObject {
    /// <summary>
    /// A settable static property that stays null until something assigns the asset to it.
    /// </summary>
    public static CustomVars Instance { get; set; }

    [FieldName("捡金币旋转速度")]
    public float COIN_ROTATE_SPEED;
    [FieldName("捡金币旋转时间")]
    public float COIN_ROTATE_TIME;

    [FieldName("金币从脚下到头顶的距离")]
    public float COIN_LOCAL_FLY_DIS;
    [FieldName("金币从脚下到头顶的时间")]
    public float COIN_LOCAL_FLY_TIME;
    /// <summary>
    /// Sized to four entries by default, which the inspector can change.
    /// </summary>
    [Tooltip("祭坛中的元素技能ID的dropId")]
    public int[] ALTAR_SKILLS_DROPID = new int[4];
    [FieldName("金币停留时间")]
    public float COIN_STAY_TIME;

    [FieldName("初始血瓶数量")]
    public int INIT_HP_POTION_COUNT;

    [Tooltip("金币掉落的范围")]
    public Vector3 COIN_DROP_SCOPE;

    [Tooltip("对话框的边框大小")]
    public Vector2 TALK_BORDER;

    [Tooltip("初始的装备")]
    public InitEquip[] INITIAL_EQUIPS;
    [Tooltip("装备皮肤")]
    public EquipSkin[] EQUIP_SKINS;

    [Tooltip("新玩家初始装备")]
    public string[] NEW_PLAYER_EQUIP;
    [Tooltip("默认资产")]
    [ElementName("金币", "钻石", "灵魂石")]
    public int[] DEFAULT_ASSETS;

    [FieldName("关卡结算能量保留比例")]
    public float RESERVED_PROPORTION;
    [FieldName("关卡结算物品保留数量")]
    public int RESERVED_AMOUNT;
    /// <summary>
    /// An array of costs rather than a single value.
    /// </summary>
    [FieldName("死亡复活消耗钻石")]
    public int[] RELIVE_COST_DIAMOND;

    [FieldName("预加载怪物")]
    public string[] PRELOAD_MONSTERS;
}
