/*
 * Sets up the player and provides helpers used in play. Init loads the run data, makes this the
 * static current player kept across scene loads, and builds base stats, skills, equipment and
 * final props. It also tags the hit boxes, restores saved health and starts following the chosen
 * sprite assistant. Other members find an enemy in the detect area, look up skill cooldowns and
 * show floating cost, currency and potion labels.
 */
using System;
using CSV;
using UniRx;
using UnityEngine;

public partial class Player : Role
{
    #region 属性

    [SerializeField]
    private Collider2D monsterDetectArea;

    public static Player current;

    public GamingDataHolder gamingDataMgr;

    #endregion

    [SerializeField]
    private CurrencyCollectLabel currencyLabel;

    [SerializeField]
    private ItemCollectLabel magicPotionLabel;

    private bool magicPotionUsing;

    private SpriteAssistant _assistant;

    [SerializeField]
    private SpriteAssistant spriteAssistant;

    public GameObject costGo;

    public Animation forkGo;

    public override void Init(float[] props)
    {
        gamingDataMgr = GamingDataHolder.Load();

        current = this;
        DontDestroyOnLoad(this);

        //First copy the props
        float[] oldProps = new float[props.Length];
        // CalcProps adds bonuses into the array in place, so working on a copy keeps the caller's
        // props array unchanged.
        Array.Copy(props, oldProps, props.Length);

        //init battle obj
        base.Init(oldProps);
        
        InitSkills();


        GameUtils.GetModule<EquipManager>().Init(battleObj);

        battleObj.Props = CalcProps(oldProps);

        // Starts at full health; TrySetPlayerCurrHp runs later in Init and may replace it with a
        // saved value.
        battleObj.CurHp = (int)battleObj.GetProp(PropType.hp);


        // Registers OnPlayerRelive under that name with vp_TargetEvent, taking a health fraction.
        vp_TargetEvent<float>.Register(this, "OnPlayerRelive", OnPlayerRelive);

        avatar.SetHitBoxLayer(LayersMgr.HitLayer, TagMgr.Player);
        avatar.faceDirection = FaceDirection.RIGHT;

        avatar.roleFeetBox.tag = TagMgr.Player;
        avatar.roleJumpFeetBox.tag = TagMgr.Player;
        avatar.attackBox.tag = TagMgr.Player;

        Singleton<SaveManager>.Instance.TrySetPlayerCurrHp(this);

        battleObj.level = 1;

        magicPotionUsing = false;

        InitSpriteAssistant();
    }

    /// <summary>
    /// Separate from Init; once called, every CurHp change updates the battle UI until the
    /// GameObject is destroyed.
    /// </summary>
    public void StartObserveHp()
    {
        battleObj.ObserveEveryValueChanged(b => b.CurHp)
            .Subscribe(hp => GameUtils.BattleUi.OnRefreshHp(hp, battleObj.GetProp(PropType.hp)))
            .AddTo(gameObject);
    }

    /// <summary>
    /// 返回检测区域中的敌人，如果没有返回null
    /// </summary>
    /// <returns></returns>
    public GameObject GetEnemyInArea()
    {
        RaycastHit2D[] _rays = new RaycastHit2D[1];
        // The buffer holds one hit, so Cast reports at most one; if that hit is not a monster the
        // method returns null.
        int count = monsterDetectArea.Cast(Vector2.zero, _rays);

        if(count > 0)
        {
            for(int i = 0; i < count; i++)
            {
                if(_rays[i].transform.CompareTag(TagMgr.Monsters))
                {
                    return _rays[i].transform.gameObject;
                }
            }
        }

        return null;
    }
    
    private void InitSpriteAssistant()
    {
        // ObserveEveryValueChanged polls CurrentData each frame. A null value destroys the
        // assistant. A non-null value creates the assistant if needed, at the player's position
        // under GameManager, assigns the data when it differs and refreshes it.
        GameUtils.GetModule<SpriteManager>().ObserveEveryValueChanged(s => s.CurrentData)
            .Subscribe(curSprite =>
            {
                if (curSprite == null)
                {
                    if (_assistant != null)
                        Destroy(_assistant.gameObject);

                    return;
                }

                if (_assistant == null)
                {
                    _assistant = Instantiate(spriteAssistant);
                    _assistant.transform.SetParent(GameManager.Instance.transform);
                    _assistant.transform.position = transform.position;

                    _assistant.GetComponent<PlayMakerFSM>().Fsm.Event("Init");
                }
                    
                if (_assistant.SpriteData != curSprite)
                    _assistant.SpriteData = curSprite;

                _assistant.Refresh();
            })
            .AddTo(gameObject);
    }

    public void OnEnterRoom()
    {
        if(_assistant != null)
            _assistant.transform.position = transform.position;
    }


    private void InitSkills()
    {
        skillInfos = new SkillInfo[attackSkills.Length];
        for (int i = 0; i < skillInfos.Length; i++)
        {
            skillInfos[i] = new SkillInfo();
            skillInfos[i].id = attackSkills[i].id;
            skillInfos[i].initCd = attackSkills[i].cd;
            // type is set before cd is read below, since cd applies talent reductions by type.
            skillInfos[i].type = attackSkills[i].type;
            skillInfos[i].timestamp = Time.time - skillInfos[i].cd;//初始化时这个技能无cd状态

            var dynamicSkill = attackSkills[i] as DynamicAttackSkill;
            if (dynamicSkill != null)
            {
                dynamicSkill.Initial();
            }
        }
    }

    public float GetSkillReaminCd(int id)
    {
        // The id must exist in skillInfos; otherwise Find returns null and reading remainCd
        // throws.
        return System.Array.Find(skillInfos, skill => skill.id == id).remainCd;
    }

    public SkillInfo GetSkillInfo(int id)
    {
        for (int i = 0; i < skillInfos.Length; i++)
        {
            if (skillInfos[i].id == id)
            {
                return skillInfos[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 外部调用显示金币数据表现
    /// </summary>
    /// <param name="sp"></param>
    /// <param name="value"></param>
    public void ShowCost(Sprite sp, int value)
    {
        GameObject go = Instantiate(costGo, transform);
        go.transform.Find("Icon").GetComponent<SpriteRenderer>().sprite = sp;
        // Shows the value negated, e.g. 30 as "-30".
        go.transform.Find("Icon/Text").GetComponent<TMPro.TextMeshPro>().text = "-"+value;
    }


    public void ShowFork()
    {
        forkGo.Play();
    }

    public void ShowCurrencyLabel(int _id, int _count)
    {
        // Currency labels are skipped while the magic potion label shows; ShowMagicPotionLabel
        // sets that flag and its completion callback clears it.
        if (magicPotionUsing)
            return;

        GameUtils.GetModule<ItemManager>().ShowLabel(_id, currencyLabel, ItemCollectType.Currency, ItemCollectShowType.Spawn, CustomVars.Instance.COIN_ROTATE_TIME, 0, null, _count, 3);
    }

    public void ShowMagicPotionLabel(int _id)
    {
        magicPotionUsing = true;

        GameUtils.GetModule<ItemManager>().ShowLabel(_id, magicPotionLabel, ItemCollectType.MagicPotion, ItemCollectShowType.Spawn, 1, 1, () => { magicPotionUsing = false; }, 0, 1);
    }
}
