/*
 * Turns a data-table item row into a pickup on the ground. SetData fills its sprite and optional
 * name label, may play a drop animation, and only afterwards makes it touchable. When the player
 * touches it, interactive types open a popup and pass DestroyItem as its callback. The other types
 * are applied at once (currency counted, a consumable's buff added, or nothing extra) and then
 * reported to ItemManager. Currency pickups vanish on the spot or first fly to the hero's suck
 * point, and a pet can be handed items flagged isSpriteGet.
 */
using System;
using CSV;
using DG.Tweening;
using UnityEngine;

public class ItemBase : MonoBehaviour {

    private ItemType m_type;

    private item.line m_data;

    private Transform m_icon;

    private Collider2D m_collider;

    private Timer.TimerProc m_timerProc;

    /// <summary>
    /// 道具是否可交互
    /// </summary>
    private bool m_interactive;

    private void Awake()
    {
        m_icon = transform.Find("img");
        m_collider = GetComponent<Collider2D>();
    }

    public void SetData(item.line _itemData, Vector3 _pos, bool _withDropAni)
    {
        // The collider stays off until SetAsDropItem runs, so no trigger fires while the drop
        // animation plays or while m_type and m_interactive still hold default or stale values.
        m_collider.enabled = false;
        m_data = _itemData;

        if (m_icon != null)
        {
            SpriteRenderer spriteRenderer = m_icon.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = IconManager.GetSpriteByAtlas(m_data.atlas, m_data.icon);
                spriteRenderer.transform.localScale = Vector3.one;
            }

            TMPro.TextMeshPro textMesh = transform.Find("Text").GetComponent<TMPro.TextMeshPro>();
            if (textMesh != null)
            {
                // A dropShowName of 1 shows the item's name; any other value leaves the label
                // empty.
                textMesh.text = (m_data.dropShowName == 1) ? m_data.name : string.Empty;
            }
        }

        if (_withDropAni)
        {
            // SetAsDropItem is deferred to the animation's completion callback, so the item
            // becomes collectable only where it lands.
            ItemCollect.DoDropAni(gameObject, _pos, () =>
            {
                SetAsDropItem();
            });
        }
        else
        {
            SetAsDropItem();
        }
    }

    private void SetAsDropItem()
    {
        m_type = (ItemType)m_data.type;
        m_interactive = HasInteract(m_type);

        m_collider.enabled = true;
    }

    /// <summary>
    /// Interactive types wait for the player to confirm through a popup, and the rest are collected
    /// on touch; any type not listed also counts as non-interactive.
    /// </summary>
    private bool HasInteract(ItemType type)
    {
        switch (type)
        {
            case ItemType.Currency:
            case ItemType.Consumables:
            case ItemType.Normal:
            case ItemType.AssetHeap:
                return false;
            case ItemType.EquipBluePrint:
            case ItemType.Equipment:
            case ItemType.SkillBluePrint:
            case ItemType.Skill:
            case ItemType.Magic:
            case ItemType.Sprite:
            case ItemType.Special:
                return true;
            default:
                return false;
        }
    }

    public void OnTriggerEnter2D(Collider2D _co)
    {
        //进入碰撞区 弹出ui显示
        if (_co.CompareTag(TagMgr.Player) && _co.gameObject.layer == LayersMgr.DefaultLayer)
        {
            if (m_interactive)
            {
                Singleton<ItemUiPopmgr>.Instance.popUi(m_type, m_data.id, DestroyItem);//弹出ui
            }
            else
            {
                switch (m_type)
                {
                    case ItemType.Currency:
                        // One pickup is one unit: a drop of n spawns n pickups.
                        CollectCurrency(m_data.id, 1);
                        break;
                    case ItemType.Consumables:
                        _co.GetComponentInParent<BattleObject>().AddBuff(m_data.buffID);
                        DestroyItem();
                        break;
                    case ItemType.Normal:
                        DestroyItem();
                        break;
                    case ItemType.AssetHeap:
                        // currencyRange holds two numbers split by '|', and extraArgs holds the id
                        // of the currency item to grant. Unity's integer Random.Range excludes its
                        // maximum, so "3|6" gives 3, 4 or 5.
                        int[] range = StringTool.toIntArr(m_data.currencyRange, '|');
                        int count = UnityEngine.Random.Range(range[0], range[1]);
                        CollectCurrency(int.Parse(m_data.extraArgs), count);
                        break;
                }

                // Runs for every non-interactive type, including ones the switch skips.
                GameUtils.GetModule<ItemManager>().AddGeneralItem(m_data);
            }
        }

        // A pet only registers the item with its SpriteAssistant; this branch does not destroy it.
        if (_co.CompareTag(TagMgr.Pet) && m_data.isSpriteGet == 1)
        {
            SpriteAssistant _spriteTemp = _co.GetComponentInParent<SpriteAssistant>();
            if(_spriteTemp)
            {
                _spriteTemp.SetCollectGameObject(gameObject);
            }
        }
    }

    public void OnTriggerExit2D(Collider2D _co)
    {
        //退出碰撞区 弹出ui不显示
        if (m_interactive && _co.CompareTag(TagMgr.Player) && _co.gameObject.layer == LayersMgr.DefaultLayer)
        {
            Singleton<ItemUiPopmgr>.Instance.ExitDropItem(m_type, m_data.id);
        }
    }

    private void DestroyItem()
    {
        // Turning the collider off first stops further trigger callbacks from reaching this item
        // while ObjLoadManager removes it.
        m_collider.enabled = false;
        ObjLoadManager.DestroyObj(gameObject);
    }

    private void CollectCurrency(int id, int count)
    {
        GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.Coin, null, null);

        item.line itemData = item.getline(id.ToString());
        // Item ids 1 and 3 feed the run's gold and energy statistics; other currencies only fire
        // the trigger and show a label.
        if (itemData.id == 1)
        {
            GameUtils.Hero.gamingDataMgr.stasticsData.GoldNum += count;
        }
        else if (itemData.id == 3)
        {
            GameUtils.Hero.gamingDataMgr.stasticsData.EnegyNum += count;
        }

        
        int isCoinSuck = itemData.suck;
        if (isCoinSuck == 0)
        {
            DestroyItem();
            GameUtils.Hero.ShowCurrencyLabel(id, count);
        }
        else
        {
            // The collider is disabled before the fly-to-hero motion so the same pickup cannot be
            // collected again on the way; the item is destroyed and the label shown once ItemSuck
            // calls back.
            ItemSuck itemSuck = UnGfx.GetSafeComponent<ItemSuck>(gameObject);
            m_collider.enabled = false;
            itemSuck.Init(GameUtils.Hero.suckPoint, () =>
            {
                DestroyItem();
                GameUtils.Hero.ShowCurrencyLabel(id, count);
            });
        }
    }
}
