using System;
using UnityEngine;

////碰撞后触发自爆或者引爆时间到触发自爆
[Serializable]
public class BattleItemData {

    /// <summary>
    /// Fields shared by every item kind; each subclass adds its own motion, damage or hold data,
    /// and Unity serializes the whole chain.
    /// </summary>
    public int id;
    //物品名
    public string name;
    //物品图标资源
    public string iconAssetName;
    //物品prefab资源
    public string assetName;
    //发射位置偏移
    public Vector2 offsetPos;
    //移动距离 以此为单位
    public int distance;
    //上范围
    public float upDepth;
    //下范围
    public float downDepth;
    //描述
    public string des;
}

//球形类道具 如飞魂、炸弹 爆炸发射 伤害得属性 百继续	
[Serializable]
public class BattleSphereItemData : BattleItemData {
    //抛物线运动重力参数
    public float gravity;
    //角度
    public float angles;
    //旋转速度
    public float rotateSpeed;
}

//炸弹参数
[Serializable]
public class BattleBombItemData : BattleSphereItemData {
    //伤害
    public int damage;
}

//毒球参数
[Serializable]
public class BattlePoisonItemData : BattleSphereItemData {
    //停留时间(转后)
    public float holdTime;
    //毒球buff
    public int BuffData;
    /// <summary>
    /// A separate field from BuffData; the two names differ only in letter case.
    /// </summary>
    public int buffData1;
}

// 飞镖 所有属性值构成此对象
[Serializable]
public class BattleFlyingknifeItemData : BattleItemData {
    //伤害
    public int damage;
    //停留时间
    public float holdTime;
}
