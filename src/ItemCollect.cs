/*
 * Static helpers for item drops and pickups in battle. AddDrop rolls a configured drop group and
 * its item rows into DropInfo values, and DoDrop spawns one pooled prefab per unit, giving each
 * SetData and a DoDrop event. DoDropAni flies a spawned object along a parabola to a nearby
 * walkable point and calls back on landing. OnPickUpAsset adds coin and energy bonuses before
 * reporting a pickup to the battle UI, and CollectShow picks which label a pickup shows.
 */
using CSV;
using DG.Tweening;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public static class ItemCollect
{
    #region 掉落
    /// <summary>
    /// 加掉落
    /// </summary>
    public static void AddDrop(int _dropId,Vector3 _pos,bool withDropAni=true)
    {
        // Every drop_group row is scanned, and all rows sharing _dropId become candidate groups.
        var list = new List<drop_group.line>();
        foreach (var item in drop_group.Instance().Datadic)
        {
            if (drop_group.getline(item.Key).dropId == _dropId)
            {
                list.Add(drop_group.getline(item.Key));
            }
        }
        if (list.Count <= 0)
        {
            Debug.LogError("没有配置掉落组ID！");
            return;
        }
        //计算掉落池权重
        drop_group.line group = list[0];
        // With several candidates, one is chosen by drop_weight; a single row is used as is.
        if (list.Count > 1)
        {
            var weights = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                weights.Add(list[i].drop_weight);
            }
            group = list[GameUtils.CalcGroupWeight(weights)];
        }
        var dic = new Dictionary<DropType, List<drop_item.line>>();
        // Item rows are keyed group_index from 1 up to bagGroupContentNum, e.g. bagGroup 12 with 3
        // entries reads 12_1, 12_2 and 12_3; the rows are then bucketed by dropType.
        for (int i = 1; i <= group.bagGroupContentNum; i++)
        {
            var item = drop_item.getline(string.Format("{0}_{1}", group.bagGroup, i));
            if (dic.TryGetValue((DropType)item.dropType, out var ite))
            {
                ite.Add(item);
            }
            else
            {
                var li = new List<drop_item.line>();
                li.Add(item);
                dic.AddOrSet((DropType)item.dropType, li);
            }
        }

        //根据类型执行判别
        foreach (var item in dic)
        {
            switch (item.Key)
            {
                case DropType.Unrestricted:
                    for (int j = 0; j < item.Value.Count; j++)
                    {
                        // Each unrestricted row is rolled on its own. Random.Range(0, 10001)
                        // yields 0 to 10000, so a dropWeight of 2500 passes for 2501 of the 10001
                        // values, about 25%, and several rows can drop together.
                        if (Random.Range(0, 10001) <= item.Value[j].dropWeight)
                        {
                            // The integer Random.Range excludes its upper bound, so maxNum + 1
                            // makes the count run from minNum to maxNum inclusive.
                            var info = new DropInfo(item.Value[j].itemID, Random.Range(item.Value[j].minNum, item.Value[j].maxNum + 1));
                            DoDrop(info, _pos, withDropAni);
                        }
                    }
                    break;
                case DropType.UnlockUnique:
                    var removes = new List<int>();
                    for (int j = 0; j < item.Value.Count; j++)
                    {
                        // Rows the save has not unlocked, and rows the hero has equipped, are left
                        // out before one row is picked.
                        if (Singleton<SaveManager>.Instance.IsItemUnlocked(item.Value[j].itemID.ToString()) == false||GameUtils.IsItemEquipped(item.Value[j].itemID))
                        {
                            removes.Add(j);
                        }
                    }
                    CalUniqueGroupDrop(removes, item.Value, _pos, withDropAni);
                    break;
                case DropType.LootUnique:
                    var removes2 = new List<int>();
                    for (int j = 0; j < item.Value.Count; j++)
                    {
                        // Items already held are left out, so a loot-unique drop is always one the
                        // player does not have.
                        if (GameUtils.GetModule<ItemManager>().HasItem(item.Value[j].itemID))
                        {
                            removes2.Add(j);
                        }
                    }
                    CalUniqueGroupDrop(removes2, item.Value, _pos, withDropAni);
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 独有类型计算
    /// </summary>
    private static void CalUniqueGroupDrop(List<int> _removes, List<drop_item.line> _typeGroup, Vector3 _pos, bool withDropAni = true)
    {
        if (_removes.Count > 0)
        {
            // The indices were gathered in rising order. Removing the highest first keeps the
            // lower ones pointing at the same rows, e.g. [0, 2] removes 2 and then 0.
            _removes.Reverse();
            for (int j = 0; j < _removes.Count; j++)
            {
                _typeGroup.RemoveAt(_removes[j]);
            }
        }
        // At most one row drops, picked by dropWeight among the rows left; if every row was
        // removed, nothing drops.
        if (_typeGroup.Count > 0)
        {
            var li = new List<int>();
            for (int j = 0; j < _typeGroup.Count; j++)
            {
                li.Add(_typeGroup[j].dropWeight);
            }
            var index = GameUtils.CalcGroupWeight(li);
            var info = new DropInfo(_typeGroup[index].itemID, Random.Range(_typeGroup[index].minNum, _typeGroup[index].maxNum + 1));
            DoDrop(info, _pos, withDropAni);
        }
    }


    public static void DoDrop(DropInfo _info, Vector3 _pos, bool withDropAni = true)
    {
        var _item = CSV.item.getline(StringTool.toString(_info.dropId));
        // One object is spawned per unit of count, so a count of 0 spawns nothing.
        for (int i = 0; i < _info.count; i++)
        {
            var go = ObjLoadManager.LoadObj(_item.dropPrefab, GlobalConfig.Key_PrefabPool, "battleitem", _pos, Quaternion.identity, GameUtils.Scene.transform, false);
            ItemBase item = go.GetSafeComponent<ItemBase>();
            item.SetData(_item, _pos, withDropAni);
            vp_GlobalEvent<GameObject, int>.Send("DoDrop", go, _item.id);//发送道具生成的事件,响应组件放在GadgetManager中
        }
    }
    #endregion

    /// <summary>
    /// 直接拾取资产
    /// </summary>
    public static void OnPickUpAsset(ItemEntity item, int count, Transform trans)
    {
        if (ItemManager.IsAssetType(item, AssetType.COIN))
        {
            // The bonus is added on top and floored, e.g. 10 coins at rate 0.25 become 10 +
            // floor(2.5) = 12.
            count += Mathf.FloorToInt(count * GameUtils.GetModule<DevilManager>().GetCoinRate());
        }
        else if (ItemManager.IsAssetType(item, AssetType.ENEGY))
        {
            count += Mathf.FloorToInt(count * GameUtils.GetModule<DevilManager>().GetEnegyRate());
        }
        Vector3 pos = GameUtils.WorldToUIPoint(trans);
        GameUtils.BattleUi.OnPickupItem(new PickupInfo(item, count, pos));
    }

    /// <summary>
    /// 物品生成 - 播放掉落动画
    /// </summary>
    public static void DoDropAni(GameObject go, Vector3 pos, TweenCallback action)
    {
        var col = go.GetComponent<Collider2D>();
        if (col != null)
        {
            col.enabled = false;
        }
        var fromPos = pos;
        // The object starts half a unit above and behind its drop point and arcs down to a random
        // spot near it.
        fromPos.y += 0.5f;
        fromPos.z += 0.5f;
        go.transform.position = fromPos;
        var toPos = GetPosByPolygon(pos);
        toPos.z = toPos.y;
        var com = new CompositeDisposable();
        var motion = MotionHelper.ParabolicMove(go.transform, toPos, new ParabolaMotionArgs(0.5f, 0.5f));
        // Each frame advances the parabola by deltaTime until it reports arrival. Then the shadow
        // child is shown, action runs once and the subscription disposes itself; AddTo(go) also
        // ends the subscription if the object is destroyed mid-flight.
        Observable.EveryUpdate().Subscribe(_ =>
        {
            if (motion.Invoke(Time.deltaTime))
            {
                var shadow = go.transform.Find("shadow");
                if (shadow != null)
                {
                    shadow.gameObject.SetActive(true);
                }

                action.Invoke();
                com.Dispose();
            }
        }).AddTo(com).AddTo(go);
    }

    /// <summary>
    /// 获取多边形范围内的位置
    /// </summary>
    private static Vector3 GetPosByPolygon(Vector3 pos)
    {
        var scope = CustomVars.Instance.COIN_DROP_SCOPE;
        // x is offset by up to scope.x in either direction, and y by a value between scope.y and
        // 0.
        var toPos = new Vector3(pos.x + Random.Range(-scope.x, scope.x), pos.y + Random.Range(scope.y, 0f), pos.z);
        var poly = PolyNav2D.current;
        if (poly != null)
        {
            // When a PolyNav2D map is present, a point off the walkable area is replaced by
            // GetCloserEdgePoint from the drop point; with no map, the raw point is kept.
            if (!poly.PointIsValid(toPos))
            {
                toPos = poly.GetCloserEdgePoint(pos, toPos);
            }
        }
        return toPos;
    }

    /// <summary>
    /// 拾取后显示
    /// </summary>
    public static void CollectShow(int _id, ItemType _type)
    {
        // Currency, consumables, asset heaps and unlisted types show no label. Magic items use the
        // hero's label, and the rest use a normal or special battle UI label.
        switch (_type)
        {
            case ItemType.Currency:
                break;
            case ItemType.Consumables:
                break;
            case ItemType.Normal:
                GameUtils.BattleUi.ShowNormalLabel(_id);
                break;
            case ItemType.Equipment:
                GameUtils.BattleUi.ShowSpecialLable(_id);
                break;
            case ItemType.Skill:
                GameUtils.BattleUi.ShowSpecialLable(_id);
                break;
            case ItemType.Magic:
                GameUtils.Hero.ShowMagicPotionLabel(_id);
                break;
            case ItemType.Sprite:
                GameUtils.BattleUi.ShowSpecialLable(_id);
                break;
            case ItemType.EquipBluePrint:
                GameUtils.BattleUi.ShowNormalLabel(_id);
                break;
            case ItemType.SkillBluePrint:
                GameUtils.BattleUi.ShowNormalLabel(_id);
                break;
            case ItemType.AssetHeap:
                break;
            case ItemType.Special:
                GameUtils.BattleUi.ShowNormalLabel(_id);
                break;
            default:
                break;
        }
    }
}
