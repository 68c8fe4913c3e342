using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UniRx;

public class BattleUI : UIBase
{
    public GameObject battleView;

    public Button PauseBtn;
    public Text level;

    public Text comboText;//连击特效文本
    public Transform comboIcon; //连击特效

    public Transform damageLayer;
    public Transform coin;
    public Transform diamond;
    public Transform enegy;

    public Animation playerHitEffect; //玩家受击特效

    public Image playerHpBar;//玩家血条
    public Text playerHpTxt;//玩家血条数字显示

    public GameObject BossHpBarP;

    public Transform skills;
    public Transform useItemBg;
    /// <summary>
    /// 摇杆
    /// </summary>
    public Joystick joystick;

    public Button npcEventBtn;
    public Button puzzleUnlockBtn;

    public AlterableImage attackBtn;

    public ReliveLayer reliveLayer;

    public Transform settlePanel;//结算面板

    public Button debugButton;

    public Button spriteBtn;
    //怪物血量条
    private List<BossStaus> BossStausList = new List<BossStaus>();

    /// <summary>
    /// 战斗中的隐藏药品列表
    /// </summary>
    public ItemCollectLabel normalItemLabel;
    public ItemCollectLabel specialItemLabel;

    /// <summary>
    /// 黄色箭头
    /// </summary>
    public GameObject yellowArrow;
    /// <summary>
    /// 战胜敌人提示中的地图名
    /// </summary>
    public Text VictoryTagText;
    /// <summary>
    /// 金币飞行速度
    /// </summary>
    public float speed;

    private int _levelIndex;

    private int hitCount;
    private int comboCount;//连击数
    /// <summary>
    /// Time.time of the last monster hit; a hit within comboLimitTime (2 s) of it extends the
    /// combo.
    /// </summary>
    private float comboTimestamp;//连击时间戳
    private const float comboLimitTime = 2f;

    /// <summary>
    /// 每个关卡收集的物品
    /// </summary>
    public int[] collectAssets;

    /// <summary>
    /// Returned by GetElementSkillOffset; it matches index 2 of loadedIds, where the first element
    /// skill sits.
    /// </summary>
    public const int elementSkillOffset = 2;

    /// <summary>
    /// Holds the play-time timer, and is cleared whenever a different player is initialised.
    /// </summary>
    private CompositeDisposable levelFinishedCom;
    /// <summary>
    /// Holds the potion-count subscriptions made by RefreshItem; OnGetComp binds it to this
    /// component's lifetime.
    /// </summary>
    private CompositeDisposable itemCountCom;

    public override void OnGetComp()
    {
        levelFinishedCom = new CompositeDisposable();
        itemCountCom = new CompositeDisposable().AddTo(this);
        // One counter per AssetType value; OnPickupItem adds picked-up amounts at the enum's
        // integer index.
        collectAssets = new int[GameUtils.GetEnumCount<AssetType>()];
        PauseBtn.AddListenerPlayAudio(delegate
        {
            // Freezes scaled time while the pause menu is open; the battle view stays hidden until
            // something reactivates it.
            Time.timeScale = 0;
            Singleton<UIManager>.Instance.LoadUI(GlobalConfig.PauseUI, "ui");
            battleView.SetActive(false);
        });

        // Every ChangeBattleItemNum event reruns RefreshItem, which replaces each slot's click
        // listener and count subscription.
        GameMessageBroker.Receive(GameEventType.ChangeBattleItemNum).Subscribe(RefreshItem).AddTo(this);
        RefreshCurrency();
        // Fills the potion slots at once instead of waiting for the first ChangeBattleItemNum
        // event.
        RefreshItem(new Unit());
        if (GameManager.Instance.isDebug)
        {
            debugButton.gameObject.SetActive(true);
            debugButton.AddListenerPlayAudio(delegate
            {
                Singleton<UIManager>.Instance.LoadUI(GlobalConfig.DebugUI, "ui");
            });
        }

        npcEventBtn.AddListenerPlayAudio(OnClickNpcEventBtn);

        puzzleUnlockBtn.AddListenerPlayAudio(OnClickPuzzleBtn);

        // ObserveEveryValueChanged checks CurrentData every frame, so the sprite button shows only
        // while a sprite is set; the subscription ends with this GameObject.
        GameUtils.GetModule<SpriteManager>().ObserveEveryValueChanged(s => s.CurrentData).Subscribe(curSprite =>
        {
            Debug.Log(curSprite);
            spriteBtn.gameObject.SetActive(curSprite != null);
        }).AddTo(gameObject);
        spriteBtn.AddListenerPlayAudio(OnClickSpriteBtn);
    }

    public override void Init()
    {
        base.Init();
    }

    void OnClickSpriteBtn()
    {
        // SpriteUI gets the current sprite's Id once loaded, and CurrentData is read at callback
        // time.
        Singleton<UIManager>.Instance.LoadUI<SpriteUI>(GlobalConfig.SpriteUI, (uiobj) =>
        {
            int SpriteID = GameUtils.GetModule<SpriteManager>().CurrentData.Id;
            uiobj.SetData(SpriteID);
        }, "ui");
    }

    void OnClickNpcEventBtn()
    {
        // Does nothing unless OnEnterNpc set a trigger that OnExitNpc has not cleared; the monitor
        // event is sent before the trigger fires.
        if (enteredTrigger != null)
        {
            vp_GlobalEvent<INpcTrigger>.Send("MonitorInteractionButton", enteredTrigger);
            enteredTrigger.Trigger();
        }
    }

    /// <summary>
    /// The NPC trigger the player currently stands in, or null.
    /// </summary>
    INpcTrigger enteredTrigger;

    public void OnExitNpc()
    {
        enteredTrigger = null;
        npcEventBtn.gameObject.SetActive(false);
    }

    public void OnEnterNpc(INpcTrigger trigger, NpcBtnDisplayType type = NpcBtnDisplayType.Talk)
    {
        enteredTrigger = trigger;
        npcEventBtn.gameObject.SetActive(true);
        // The button's image variant is chosen by the enum's integer value.
        npcEventBtn.GetComponentInChildren<AlterableImage>().Index = (int)type;
        vp_GlobalEvent<INpcTrigger, NpcBtnDisplayType>.Send("MonitorInteraction", trigger, type);
    }

    /// <summary>
    /// Door whose trigger the player is inside; OnPuzzleDoorTrigger sets it and
    /// OnExitPuzzleDoorTrigger clears it.
    /// </summary>
    PuzzleDoor m_curPuzzleDoor;

    public void OnPuzzleDoorTrigger(PuzzleDoor _door)
    {
        m_curPuzzleDoor = _door;
        puzzleUnlockBtn.gameObject.SetActive(true);
    }

    public void OnExitPuzzleDoorTrigger()
    {
        m_curPuzzleDoor = null;
        if (puzzleUnlockBtn.gameObject.activeSelf)
        {
            puzzleUnlockBtn.gameObject.SetActive(false);
        }
    }

    void OnClickPuzzleBtn()
    {
        // After the door action the button hides, but the door reference stays until the exit
        // trigger clears it.
        if (m_curPuzzleDoor != null)
        {
            m_curPuzzleDoor.OnClickBtnAction();
            puzzleUnlockBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// One potion slot: the item id and the count RefreashItem restores.
    /// </summary>
    public struct UseItemInfo
    {
        public int id;
        public int initCount;
    }
    UseItemInfo[] useItemList;

    public UseItemInfo[] GetUseItemList()
    {
        if (useItemList == null)
        {
            // Built once and sized to the number of slot children; only slot 0 (the HP potion) is
            // filled, and the other slots keep the default id 0 and initCount 0.
            useItemList = new UseItemInfo[useItemBg.childCount];

            // initCount is TalentManager's ItemCount talent value, passed the configured starting
            // potion count and the potion id.
            useItemList[0] = new UseItemInfo
            {
                id = GlobalConfig.HpPotionId,
                initCount = GameUtils.GetModule<TalentManager>().GetTalentData(TalentEffectType.ItemCount, CustomVars.Instance.INIT_HP_POTION_COUNT, GlobalConfig.HpPotionId),
            };
        }
        return useItemList;
    }

    public int GetElementSkillOffset()
    {
        return elementSkillOffset;
    }
    /// <summary>
    /// 每局刷新道具数量
    /// </summary>
    /// <param name="u"></param>
    void RefreshItem(Unit u)
    {
        // Disposes the earlier count subscriptions, so each slot keeps one live display binding.
        itemCountCom.Clear();
        for (int i = 0; i < useItemBg.childCount; i++)
        {
            UseItemInfo info = GetUseItemList()[i];
            var item = GameUtils.GetModule<ItemManager>().GetOrAddItemEntity(info.id);
            //卡位assign count
            Transform tr = useItemBg.GetChild(i);
            tr.gameObject.SetActive(true);
            Image icon = tr.Find("Icon").GetComponent<Image>();
            icon.SetNativeSize();

            // Copy of i: a for loop shares one variable across iterations, so the closure would
            // otherwise see the final value.
            int btnindex = i;
            // Removing old listeners keeps repeated refreshes from stacking several use handlers
            // on one button.
            icon.GetComponent<Button>().onClick.RemoveAllListeners();
            icon.GetComponent<Button>().AddListenerPlayAudio(delegate ()
            {
                Player player = Player.current;
                // Checks run in order: blocking buff, full HP, then empty stock; the use request
                // is sent only when all three pass.
                if (player.battleObj.HasSign(BuffSignType.RefuseUseItem))
                {
                    GameUtils.ShowTips( "当前不能使用道具");
                }
                else
                if (player.battleObj.CurHp == (int)player.battleObj.GetProp(PropType.hp))
                {
                    GameUtils.ShowTips( "当前血量已满");
                }
                else if (item.Count == 0)
                {
                    GameUtils.ShowTips( "当前无道具可使用");
                }
                else
                {
                    // The slot index goes out with a callback; the count drops only when the
                    // receiver reports success, and the count subscription below then redraws the
                    // slot.
                    vp_GlobalEvent<int, Action<bool>>.Send("OnUseItem", btnindex, (succ) =>
                    {
                        if (succ)
                        {
                            item.Count--;
                            GameUtils.Hero.InNormalAction();
                        }
                        else
                        {
                            GameUtils.ShowTips( "使用道具被打断");
                        }
                    });
                }
            });
            Text text = tr.Find("Text").GetComponent<Text>();
            // Example: 2 potions with maxStack 5 show "2/5" and fill the icon to 0.4.
            item.ObserveEveryValueChanged(it => it.Count).Subscribe(count =>
            {
                text.text = string.Format("{0}/{1}", count, item.Data.maxStack);
                icon.fillAmount = (float)count / (float)item.Data.maxStack;
            }).AddTo(itemCountCom);
        }
    }

    public void RefreshBattleItem()
    {
        // Rewrites only the count text, once, with no fill amount and no subscription.
        for (int i = 0; i < useItemBg.childCount; i++)
        {
            UseItemInfo info = GetUseItemList()[i];
            var item = GameUtils.GetModule<ItemManager>().GetOrAddItemEntity(info.id);
            //卡位assign count
            Transform tr = useItemBg.GetChild(i);
            Text text = tr.Find("Text").GetComponent<Text>();

            text.text = string.Format("{0}/{1}", item.Count, item.Data.maxStack);
        }
    }

    public void RefreshCurrency()
    {
        coin.GetComponentInChildren<Text>().text = GameUtils.GetModule<ItemManager>().GetItemEntity(AssetType.COIN).Count.ToString();
        diamond.GetComponentInChildren<Text>().text = GameUtils.GetModule<ItemManager>().GetItemEntity(AssetType.DIAMOND).Count.ToString();
        enegy.GetComponentInChildren<Text>().text = GameUtils.GetModule<ItemManager>().GetItemEntity(AssetType.ENEGY).Count.ToString();
    }


    /// <summary>
    /// 重置技能
    /// </summary>
    public void RefreshSkillIcon()
    {
        // Re-reads the equipped weapon: the attack button image is sub_type - 1 (sub_type 2 gives
        // index 1), and slots 1 and 4 get its attack and special skills, the same positions as
        // loadedIds.
        EquipData data = GameUtils.GetModule<EquipManager>().PlayerEquips[EquipType.Weapon];
        CSV.equip.line csvdata = data.Data;
        attackBtn.Index = csvdata.sub_type - 1;
        ResetSkill(1, csvdata.skill_attack);
        ResetSkill(4, csvdata.skill_special);
    }

    public override void Uninit()
    {
        spriteBtn.onClick.RemoveAllListeners();
    }


    /// <summary>
    /// 给角色拾取物品
    /// </summary>
    public void OnPickupItem(PickupInfo pickup)
    {
        // Temporary icon under this UI at the pickup's local position.
        Image flyIcon = new GameObject().AddComponent<Image>();
        // The asset type is the item id minus one (id 1 gives AssetType value 0); it also indexes
        // collectAssets.
        AssetType assetType = (AssetType)(pickup.ie.id - 1);
        flyIcon.sprite = IconManager.GetSpriteByAtlas(pickup.ie.Data.atlas, pickup.ie.Data.icon);
        flyIcon.SetNativeSize();
        flyIcon.transform.SetParent(transform);
        flyIcon.transform.localScale = Vector3.one;
        flyIcon.transform.localPosition = pickup.position;
        // Coins and diamonds fly to their own counters, every other pickup to the energy counter.
        Transform target = assetType == AssetType.COIN ? coin : assetType == AssetType.DIAMOND ? diamond : enegy;
        // Duration scales with distance, so icons move at a constant speed; 300 units at speed 600
        // take 0.5 s.
        float duration = Vector2.Distance(target.position, flyIcon.transform.position) / speed;
        DOTween.useSafeMode = true;
        // The count is credited only when the flight ends, so the counter and collectAssets trail
        // the pickup by the flight time.
        flyIcon.transform.DOMove(target.position, duration).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(flyIcon.gameObject);
            flyIcon = null;
            pickup.ie.Count += pickup.count;
            target.GetComponentInChildren<Text>().text = pickup.ie.Count.ToString();
            collectAssets[(int)assetType] += pickup.count;
        });
        // Spins on Y by duration times COIN_ROTATE_SPEED degrees over the same time; FastBeyond360
        // lets the spin go past one full turn.
        flyIcon.transform.DORotate(new Vector3(0, duration * CustomVars.Instance.COIN_ROTATE_SPEED, 0), duration, RotateMode.FastBeyond360);
    }

    /// <summary>
    /// Skill id per slot: 0 hit, 1 attack, 2 and 3 element skills, 4 special; an id of 0 means the
    /// slot is empty.
    /// </summary>
    int[] loadedIds;

    /// <summary>
    /// 重置技能
    /// </summary>
    /// <param name="slot">Slot.</param>
    /// <param name="id">Identifier.</param>
    public void ResetSkill(int slot, int id, bool needAni = false)
    {
        // Needs loadedIds from OnPlayerInited; the id is stored first so the cooldown loop reads
        // the new skill. Id 0 hides the slot, and the icon changes only if the player owns the
        // skill, so otherwise the old sprite stays.
        loadedIds[slot] = id;
        Transform tr = skills.GetChild(slot);
        tr.gameObject.SetActive(id != 0);
        if (id != 0)
        {
            AttackSkill attackskill = _player.GetSkill(loadedIds[slot]);
            if (attackskill != null)
            {
                Image icon = tr.Find("SignIcon").GetComponent<Image>();
                icon.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Skill, id.ToString());
            }
            if (needAni)
            {
                tr.DOPunchScale(Vector3.one, 1f);
            }
        }
    }

    Player _player;
    /// <summary>
    /// Per-frame cooldown subscription, disposed and replaced when a new player is initialised.
    /// </summary>
    IDisposable _cdLoop;
    /// <summary>
    /// player初始化后调用
    /// </summary>
    /// <param name="player"></param>
    public void OnPlayerInited(Player player)
    {
        // The HP display refreshes on every call, even for the same player.
        if (player != null)
        {
            playerHpBar.fillAmount = player.battleObj.CurHp / player.battleObj.GetProp(PropType.hp);
            playerHpTxt.text = string.Format("{0}/{1}", player.battleObj.CurHp, player.battleObj.GetProp(PropType.hp));
        }
        // Calling again with the same player stops here, so the timer and the cooldown loop are
        // not duplicated.
        if (_player == player)
            return;
        _player = player;
        _player.StartObserveHp();

        // Adds a second each real-time second into the stats, also during pause, since Interval
        // defaults to an unscaled scheduler. A new player's counter replaces the last one's.
        levelFinishedCom.Clear();
        Observable.Interval(TimeSpan.FromSeconds(1)).Subscribe(t =>
        {
            _player.gamingDataMgr.stasticsData.PlayTime++;
        }).AddTo(levelFinishedCom);

        EquipData data = GameUtils.GetModule<EquipManager>().PlayerEquips[EquipType.Weapon];
        var elementSkills = GameUtils.GetModule<SkillManager>().ElementSkills;
        // This order must line up with the skills children, because RefreshSkillIcon and
        // ResetSkill index by the same positions.
        loadedIds = new int[] { data.Data.skill_hit, data.Data.skill_attack, elementSkills[0], elementSkills[1], data.Data.skill_special };
        attackBtn.Index = data.Data.sub_type - 1;

        // Index 0 stays null: the loops start at 1, so child 0 (the hit skill) is never shown or
        // updated here.
        UniRx.Tuple<Image, Text>[] skillInfos = new UniRx.Tuple<Image, Text>[skills.childCount];
        for (int i = 1; i < skills.childCount; i++)
        {
            Transform tr = skills.GetChild(i);

            skillInfos[i] = new UniRx.Tuple<Image, Text>(tr.Find("Mask").GetComponent<Image>(), tr.Find("Text").GetComponent<Text>());
            ResetSkill(i, loadedIds[i]);
        }
        // Each frame, the mask fill is the remaining cooldown share and the text rounds up, e.g.
        // 1.2 s of 4 s gives fill 0.3 and "2". A new player's loop replaces the last one's.
        _cdLoop?.Dispose();
        _cdLoop = Observable.EveryLateUpdate().Subscribe(l =>
        {
            for (int i = 1; i < skills.childCount; i++)
            {
                if (loadedIds[i] == 0)
                {
                    continue;
                }
                Player.SkillInfo info = player.GetSkillInfo(loadedIds[i]);
                // onGoing marks a running cooldown; on its first frame the mask fill is reset to 0
                // before the real share is applied.
                if (info.remainCd <= 0)
                {
                    if (info.onGoing)
                        info.onGoing = false;
                    skillInfos[i].Item1.gameObject.SetActive(false);
                    skillInfos[i].Item2.gameObject.SetActive(false);
                }
                else
                {
                    if (!info.onGoing)
                    {
                        info.onGoing = true;
                        skillInfos[i].Item1.fillAmount = 0f;
                    }
                    skillInfos[i].Item1.gameObject.SetActive(true);
                    skillInfos[i].Item2.gameObject.SetActive(true);
                    skillInfos[i].Item1.fillAmount = info.remainCd / info.cd;
                    skillInfos[i].Item2.text = Mathf.CeilToInt(info.remainCd).ToString();
                }
            }
        }).AddTo(this);
    }


    /// <summary>
    /// 战斗界面
    /// </summary>
    public void SwitchBattleView(bool _active)
    {
        battleView.SetActive(_active);
    }
    /// <summary>
    /// Role变化后调用
    /// </summary>
    public void OnRefreshHp(int _curHp, float _totalHp)
    {
        // Example: 30 of 120 fills 0.25 and shows "30/120"; because _totalHp is a float, the
        // division keeps the fraction.
        playerHpBar.fillAmount = _curHp / _totalHp;
        playerHpTxt.text = string.Format("{0}/{1}", _curHp, _totalHp);
    }
    /// <summary>
    /// 怪物受伤
    /// </summary>
    public void OnRoleDamaged(Role role, RoleDamegeEventArgs args)
    {
        // Roles that are neither Monster nor Player are ignored.
        if (role is Monster)
        {
            OnMonsterDamaged(role, args);
        }
        else if (role is Player)
        {
            OnPlayerDamaged(role, args);
        }
    }


    /// <summary>
    /// 怪物受伤计算触发
    /// </summary>
    void OnMonsterDamaged(Role role, RoleDamegeEventArgs args)
    {
        Monster monster = role as Monster;
        // Hits at 10.0 s and 11.5 s give a combo of 2; a hit at 12.5 s after one at 10.0 s starts
        // over at 1. Time.time is scaled, so a pause does not use up the window.
        if (comboTimestamp + comboLimitTime > Time.time)
        {
            comboCount++;
        }
        else
        {
            comboCount = 1;
        }
        ShowCombo(comboCount);
        comboTimestamp = Time.time;
        // A hit that leaves 0 HP percent counts as a kill, except in test mode.
        if (args.hpPercent == 0)
        {
            if (!GameManager.Instance.IsTest)
            {
                _player.gamingDataMgr.stasticsData.KillCount++;
            }
        }
    }

    void OnPlayerDamaged(Role role, RoleDamegeEventArgs args)
    {
        // A negative LowHp threshold turns off the low-HP trigger; otherwise it fires on every hit
        // that leaves hpPercent at or below the threshold.
        if (GameUtils.GetModule<TriggerManager>().IfTriggerExist(TriggerType.LowHP) && GameUtils.GetModule<TriggerManager>().LowHp >= 0
            && args.hpPercent <= GameUtils.GetModule<TriggerManager>().LowHp)
        {
            GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.LowHP);
        }

        if (GameUtils.GetModule<TriggerManager>().IfTriggerExist(TriggerType.Dead) && args.hpPercent <= 0)
        {
            GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.Dead);
        }

        // Stopping before Play restarts the hit animation from its start on rapid hits.
        playerHitEffect.Stop();
        playerHitEffect.Play(playerHitEffect.clip.name);
        hitCount++;
        // Taking a hit breaks the combo; the next monster hit shows 1 whether or not it is within
        // the window.
        comboCount = 0;
    }

    /// <summary>
    /// 显示连击值
    /// </summary>
    /// <param name="value"></param>
    void ShowCombo(int value)
    {
        Animation anima = comboIcon.GetComponent<Animation>();
        if (anima.isPlaying)
            anima.Stop();
        anima.Play("Combo");
        comboText.text = value.ToString();
    }

    /// <summary>
    /// 显示伤害数值
    /// </summary>
    /// <param name="text"></param>
    /// <param name="value"></param>
    /// <param name="point"></param>
    void ShowDamageText(GameObject text, int value, Vector3 point)
    {
        // Reparenting first puts point in damageLayer's local space.
        text.transform.SetParent(damageLayer);
        text.GetComponent<DamageText>().SetValue(value);
        text.transform.localPosition = point;
    }

    /// <summary>
    /// 事件debug
    /// </summary>
    /// <param name="_txt"></param>
    public void OnTriggerDebug(string _txt)
    {
        // Loads the TriggerDebugTxt prefab from Resources, floats it from y 50 to 200 over 3 s,
        // then destroys it.
        var assetText = Resources.Load("TriggerDebugTxt", typeof(GameObject));
        GameObject txt = Instantiate(assetText) as GameObject;
        txt.transform.SetParent(transform);
        txt.GetComponent<Text>().text = _txt;
        RectTransform txtRect = txt.GetComponent<RectTransform>();
        txtRect.localPosition = new Vector3(0, 50, 0);
        txtRect.DOLocalMoveY(200, 3f).OnComplete(delegate
        {
            Destroy(txt);
        });
    }

    public void ShowSettlePanel(bool _win)
    {
        // Pauses the game while the summary is shown; the exit button restores normal time.
        Time.timeScale = 0;
        StasticsData data = GameUtils.Hero.gamingDataMgr.stasticsData;
        settlePanel.Find("playTime").GetComponent<Text>().text = GameUtils.FormatTime(data.PlayTime);
        settlePanel.Find("goldNum").GetComponent<Text>().text = StringTool.toString(data.GoldNum);
        settlePanel.Find("attackTotal").GetComponent<Text>().text = StringTool.toString(data.AttackTotal);
        settlePanel.Find("killCount").GetComponent<Text>().text = StringTool.toString(data.KillCount);
        settlePanel.Find("reliveCount").GetComponent<Text>().text = StringTool.toString(data.ReliveCount);
        settlePanel.Find("hitTotalNum").GetComponent<Text>().text = StringTool.toString(data.HitTotal);
        settlePanel.Find("treasureNum").GetComponent<Text>().text = StringTool.toString(data.TreasureNum);
        settlePanel.Find("enegyNum").GetComponent<Text>().text = StringTool.toString(data.EnegyNum);

        settlePanel.Find("ExitBtn").GetComponent<Button>().AddListenerPlayAudio(delegate
        {
            Time.timeScale = 1.0f;
            // Clears its own listener, so the next opening of the panel adds a fresh one instead
            // of stacking.
            settlePanel.Find("ExitBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            settlePanel.gameObject.SetActive(false);
            // The level is left only when TalentUI's close button is clicked, passing on the win
            // flag.
            TalentUI talentUi = Singleton<UIManager>.Instance.LoadUI("TalentUI", "ui") as TalentUI;
            talentUi.m_closeBtn.onClick.AddListener(() =>
            {
                GameUtils.GetModule<LevelManager>().Quit(_win);
            });
        });
        settlePanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 显示是否进入下一层地图地图
    /// </summary>
    /// <param name="_mapId"></param>
    public void ShowSwitchMapPanel(string _mapId)
    {
        // Pauses until the player answers: confirm opens the settle panel as a win, cancel resumes
        // play.
        Time.timeScale = 0;
        Singleton<UIManager>.Instance.LoadUI<ConfirmBox>(GlobalConfig.ConfirmBox, (ui) =>
        {
            ui.OnShow(new ConfirmInfo(CSV.scenario.getline(StringTool.toString(19)).content, succ =>
            {
                if (succ)
                {
                    ShowSettlePanel(true);
                }
                else
                {
                    Time.timeScale = 1;
                }
            }));
        }, "ui");
    }

    public void ShowRevivePanel()
    {

        reliveLayer.Show(30);
        reliveLayer.gameObject.SetActive(true);
        // Opening the revive layer also hides every boss bar.
        CloseBossUi();
    }

    /// <summary>
    /// 显示3个普通物品
    /// </summary>
    public void ShowNormalLabel(int _id)
    {
        GameUtils.GetModule<ItemManager>().ShowLabel(_id, normalItemLabel, ItemCollectType.Normal, ItemCollectShowType.Spawn);
    }

    /// <summary>
    /// 显示列表中特殊物品
    /// </summary>
    /// <param name="_id"></param>
    public void ShowSpecialLable(int _id)
    {
        GameUtils.GetModule<ItemManager>().ShowLabel(_id, specialItemLabel, ItemCollectType.Special, ItemCollectShowType.List, 1f, 0.5f);
    }

    public void ShowBossUi(Monster monster)
    {
        // Reuses the first inactive bar. When none is free, the first bar is the scene template
        // itself and later ones are clones of it, placed beside it at scale one and z 0.
        BossStaus bossstaus = null;
        GameObject bossLifeBar = null;
        for (int i = 0; i < BossStausList.Count; i++)
        {
            if (!BossStausList[i].gameObject.activeInHierarchy)
            {
                bossstaus = BossStausList[i];
                break;
            }
        }
        if (bossstaus)
        {
            bossstaus.gameObject.SetActive(true);
            bossstaus.ShowBossUi(monster);
        }
        else
        {

            if (BossStausList.Count == 0)
            {
                bossLifeBar = BossHpBarP;
                bossLifeBar.SetActive(true);
            }
            else
            {
                bossLifeBar = ObjLoadManager.LoadObj(BossHpBarP);
            }
            bossstaus = bossLifeBar.GetComponent<BossStaus>();
            bossstaus.ShowBossUi(monster);
            BossStausList.Add(bossstaus);
            bossstaus.transform.parent = BossHpBarP.transform.parent;
            bossstaus.transform.localScale = Vector3.one;
            bossstaus.transform.setLocalPosZ(0);
        }
    }

    public void CloseBossUi()
    {
        // Bars are deactivated, not destroyed, so ShowBossUi can reuse them.
        for (int i = 0; i < BossStausList.Count; i++)
        {
            BossStausList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示关卡名字
    /// </summary>
    public void SetCurSceneName(string _roomId, int _level)
    {
        // With a chapter name the label shows the chapter, the floor as _level + 1 with 层, then
        // the map name, so level 0 shows floor 1; otherwise it shows only the map name. The
        // victory tag always gets the chapter name.
        if (GameUtils.CsvFieldNotEmpty(CSV.map.getline(_roomId).chapterName))
        {
            level.text = string.Format("{0}{1}层 {2}", CSV.map.getline(_roomId).chapterName, _level + 1, CSV.map.getline(_roomId).name);
        }
        else
        {
            level.text = CSV.map.getline(_roomId).name;
        }
        VictoryTagText.text = CSV.map.getline(_roomId).chapterName;
    }

    /// <summary>
    /// 刷新道具显示
    /// </summary>
    public void RefreashItem()
    {
        // Resets each slot's item count to its initCount; useItemList must already exist, built by
        // GetUseItemList.
        for (int i = 0; i < useItemList.Length; i++)
        {
            GameUtils.GetModule<ItemManager>().SetItemCount(GameUtils.BattleUi.useItemList[i].id, GameUtils.BattleUi.useItemList[i].initCount);
        }
    }
}
